/*
 * Holds the basic settings of one collection task in a snapshot service profile: enabled flag,
 * description, sample frequency, capture duration and the assigned channels with their keys.
 * ReadFromConfig and WriteToConfig move these values to and from a BSON config below a
 * caller-given path. A ChangeDetector watches the scalar properties and a string built from the
 * channel list, and raises HasChanges when they differ from the recorded originals. Channels are
 * added through a modal dialog that offers only channels no collection task in the profile uses
 * yet, and removed through the current selection. Property-change handlers on the channels, the
 * value list and the collections recompute the check level of the single config group this part
 * hands to the profile editor.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings;
using SeldaRen.Services.SnapshotService.Profile.Groups.Dialogs;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    /// <summary>
    /// Serves as an IProfilePart by supplying one config group with report items, and as an
    /// IResetCustomSetting by keeping per-group flags in a dictionary.
    /// </summary>
    [I18NAttribute("SeldaRen")]
    public class CollectionTaskBasisSettingsViewModel : BindableBase, IResetCustomSetting, IProfilePart
    {
        /// <summary>
        /// Owning overview view model; its DisplayName names the report groups, and it is told to
        /// refresh its add-channel buttons when the channel count changes.
        /// </summary>
        readonly CollectionTaskOverviewViewModel _parent;

        /// <summary>
        /// log4net logger named after this class, used only for debug tracing in GetReportItems.
        /// </summary>
        static readonly ILog Log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Dictionary of the "SharedDictionaries_Gobal" module, assigned in the constructor; it
        /// supplies report labels, the new-key dialog title and the default description.
        /// </summary>
        protected I18NResourceDictionary i18nString;

        private I18NResourceDictionary _strings;
        /// <summary>
        /// Created on first read for the module "SeldaRen"; AddChannels takes its dialog title from
        /// it.
        /// </summary>
        protected I18NResourceDictionary Strings
        {
            get
            {
                if (_strings == null)
                {
                    _strings = new I18NResourceDictionary() { ModuleId = "SeldaRen" };
                }
                return _strings;
            }
        }

        #region UI Services

        private IMsgProvider _msgProvider;

        /// <summary>
        /// Resolved through ServiceLocator on first use and cached for later calls.
        /// </summary>
        protected IMsgProvider MsgProvider
        {
            get
            {
                if (_msgProvider == null)
                {
                    _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
                }
                return _msgProvider;
            }
        }

        /// <summary>
        /// Resolved when the instance is constructed; GetReportItems uses it to look up unit names.
        /// </summary>
        protected Ii18nManager I18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        #endregion

        #region Basic Trigger Params

        /// <summary>
        /// Channels currently selected in the UI; their count decides whether
        /// DeleteSelectedChannelsCmd can run, through the handler the constructor registers.
        /// </summary>
        private ObservableCollection<ChannelItem> _selectedChannels = new ObservableCollection<ChannelItem>();

        public ObservableCollection<ChannelItem> SelectedChannels
        {
            get => _selectedChannels;
            set => _selectedChannels = value;
        }

        private bool _enabled = true;

        /// <summary>
        /// Group "BasisSettings" is what the value list's filter "^BasisSettings" matches; Order
        /// values 10, 30, 40 and 60 sort the properties shown in that list.
        /// </summary>
        [DisplayName("lblEnabled")]
        [Description("lblEnabled")]
        [Group("BasisSettings")]
        [Order(10)]
        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                RaisePropertyChanged("Enabled");
            }
        }

        private string _description = "";

        /// <summary>
        /// Cardinality limits the name to 30 ascii characters in the editor; the constructor
        /// replaces the empty default with a localized header, and DescriptionNotNull flags a blank
        /// value.
        /// </summary>
        [DisplayName("lblName")]
        [Description("lblName")]
        [Group("BasisSettings")]
        [Cardinality(30, "ascii")]
        [Order(30)]
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// F3k is also the fallback that ReadFromConfig and WriteToConfig use for unknown
        /// frequencies.
        /// </summary>
        private SnapshotFrequencies _sampleFrequency = SnapshotFrequencies.F3k;

        [DisplayName("lblFMax_SampleFreq")]
        [Description("lblFMax_SampleFreq")]
        [Unit("unit_hertz", "false")]
        [Group("BasisSettings")]
        [Order(40)]
        public SnapshotFrequencies SampleFrequency
        {
            get => _sampleFrequency;
            set
            {
                _sampleFrequency = value;
                RaisePropertyChanged("SampleFrequency");
                // SampleFrequencyNo and FmaxNo are computed from the backing field, so they are
                // notified together with it.
                RaisePropertyChanged("SampleFrequencyNo");
                RaisePropertyChanged("FmaxNo");
            }
        }

        /// <summary>
        /// Upper bound for CaptureDuration, read by its RangeValidator through
        /// "!MaxCaptureDuration"; it halves with each frequency step, e.g. F12k gives 80, and F96k
        /// or any other value falls to 10.
        /// </summary>
        public int MaxCaptureDuration
        {
            get
            {
                switch (SampleFrequency)
                {
                    case SnapshotFrequencies.F3k:
                        return 320;
                    case SnapshotFrequencies.F6k:
                        return 160;
                    case SnapshotFrequencies.F12k:
                        return 80;
                    case SnapshotFrequencies.F24k:
                        return 40;
                    case SnapshotFrequencies.F48k:
                        return 20;
                    default:
                        return 10;
                }
            }
        }

        /// <summary>
        /// Seconds in the view model; the config stores milliseconds as uint, so 4 here matches
        /// 4000 there.
        /// </summary>
        private double _captureDuration = 4;

        /// <summary>
        /// DecimalPlaces 3 matches the millisecond resolution of the stored value; the range runs
        /// from 1 to the current MaxCaptureDuration.
        /// </summary>
        [DisplayName("lblOnDemandDuration")]
        [Description("lblOnDemandDuration")]
        [Group("BasisSettings")]
        [Unit("unit_second", "false")]
        [DecimalPlaces("3")]
        [RangeValidator(Min = "1", Max = "!MaxCaptureDuration")]
        [Order(60)]
        public double CaptureDuration
        {
            get => _captureDuration;
            set
            {
                _captureDuration = value;
                RaisePropertyChanged("CaptureDuration");
            }
        }

        /// <summary>
        /// Integer backing value of the selected SnapshotFrequencies member.
        /// </summary>
        public int SampleFrequencyNo
        {
            get { return (int)_sampleFrequency; }
        }

        public int FmaxNo
        {
            // Divides SampleFrequencyNo by 2.56 and rounds to the nearest integer, e.g. 7680 /
            // 2.56 = 3000.
            get { return (int)Math.Round(SampleFrequencyNo / 2.56); }
        }
        #endregion

        #region Channel Selection & Display
        /// <summary>
        /// Channels assigned to this task; these are the ones serialized, hashed and reported. It
        /// is readonly, so the Count handler attached in the constructor stays on this instance.
        /// </summary>
        private readonly ObservableCollection<ChannelItem> _channelList = new ObservableCollection<ChannelItem>();

        public ObservableCollection<ChannelItem> ChannelList
        {
            get => _channelList;
        }

        public Collection<ChannelItem> ChannelListTop3
        {
            // Builds a new collection of the first three channels on each read; with fewer than
            // three it holds all of them.
            get => new Collection<ChannelItem>(ChannelList.Take(3).ToList());
        }

        /// <summary>
        /// Counts ChannelList, all assigned channels, not SelectedChannels; a count is never
        /// negative, so Math.Max leaves it unchanged.
        /// </summary>
        public int SelectedChannelsCount
        {
            get
            {
                return Math.Max(0, ChannelList.Count());
            }
        }

        public int AndNMore
        {
            get
            {
                // Channels beyond the three shown, e.g. 5 channels give 2, while 2 channels give
                // -1, clamped to 0.
                return Math.Max(0, ChannelList.Count() - 3);
            }
        }


        private DelegateCommand addChannelCmd;

        /// <summary>
        /// Created on first access; its CanExecute is CanAddChannels.
        /// </summary>
        public DelegateCommand AddChannelCmd =>
            addChannelCmd ?? (addChannelCmd = new DelegateCommand(AddChannels, CanAddChannels));

        public bool CanAddChannels()
        {
            // True when at least one profile channel is unassigned; each evaluation goes through
            // GetLeftOverChannels, which refreshes the profile's channels.
            return GetLeftOverChannels().Any();
        }

        public void AddChannels()
        {
            // Falls back to the key text itself when the dictionary yields no string.
            string title = Strings["lblAddChannels"] as string ?? "lblAddChannels";
            var dlg = new AddChannelsDialog(GetLeftOverChannels());

            // Item1 is the button the user chose; Item2 holds the channels picked in the dialog.
            Tuple<ResultEnum, IEnumerable<ChannelItem>> result =
                MsgProvider.ShowModalMsg<IEnumerable<ChannelItem>>(title, dlg, ButtonSetEnum.OkCancel, ErrorLevelEnum.Question, null);

            if (result.Item1 == ResultEnum.Ok)
            {
                // The old selection is cleared so that afterwards exactly the newly added channels
                // are selected.
                SelectedChannels.Clear();
                foreach (var item in result.Item2)
                {
                    // An empty property name subscribes to every property of the channel, so
                    // SelectedKey changes rebuild the hash and other changes recompute the check
                    // level.
                    PropertyChangedEventManager.AddHandler(item, Basic_PropertyChanged, "");
                    // Each Add raises ChannelList's Count change, which updates the check level
                    // and the parent's buttons.
                    ChannelList.Add(item);
                    SelectedChannels.Add(item);
                }
                // The hash is rebuilt explicitly because ChangeDetector tracks the channel list
                // only through ChannelListHash.
                UpdateChannelListHash();
            }
        }

        public IEnumerable<ChannelItem> GetLeftOverChannels()
        {
            // Leftover channels exist only when the profile's editor context is a
            // SnapshotServiceImpl; otherwise an empty list comes back.
            if (Profile.EditorDeviceContext is SnapshotServiceImpl)
            {
                var profile = Profile as SnapshotServiceProfile;
                // Channels are refreshed before reading, so the list reflects the profile's
                // current channels.
                profile.UpdateChannels();
                var allChannels = profile.GetAllChannelList();
                // Channels used by every collection task in the profile, this one included, so no
                // channel can be assigned to two tasks.
                var addedChannels =
                    profile.CollectionTasks.SelectMany(x => x.BasisSettings.ChannelList);
                // Except uses ChannelItem equality and returns distinct items only.
                return allChannels.Except(addedChannels);
            }
            else
                return new List<ChannelItem>();
        }


        private DelegateCommand deleteSelectedChannelsCmd;

        /// <summary>
        /// Enabled while something is selected; SelectedChannels_PropertyChanged re-evaluates it
        /// when the selection count changes.
        /// </summary>
        public DelegateCommand DeleteSelectedChannelsCmd =>
            deleteSelectedChannelsCmd ?? (deleteSelectedChannelsCmd = new DelegateCommand(DeleteSelectedChannels,
                () => SelectedChannels.Count > 0));

        public void DeleteSelectedChannels()
        {
            // Iterates a copy so the loop is unaffected if SelectedChannels changes while channels
            // are removed from ChannelList.
            foreach (var item in SelectedChannels.ToList())
            {
                // Detaches the handler attached when the channel was added or loaded.
                PropertyChangedEventManager.RemoveHandler(item, Basic_PropertyChanged, "");
                ChannelList.Remove(item);
            }
            SelectedChannels.Clear();

            // Called without arguments, the handler takes its default branch and recomputes the
            // group's check level.
            Basic_PropertyChanged();
            UpdateChannelListHash();
        }

        private DelegateCommand addNewKeyCmd;

        public DelegateCommand AddNewKeyCmd =>
            addNewKeyCmd ?? (addNewKeyCmd = new DelegateCommand(AddNewKey));

        /// <summary>
        /// Lets the user create a key through AddKeyDialog; on OK it goes into the profile's shared
        /// SystemKeys, so every task of the profile can choose it.
        /// </summary>
        public void AddNewKey()
        {
            string title = i18nString["titleCreateNewTachKey"] as string;
            Tuple<ResultEnum, SystemKey> result =
                ServiceLocator.Current.GetInstance<IMsgProvider>()
                                      .ShowModalMsg<SystemKey>(title, new AddKeyDialog(), ButtonSetEnum.OkCancel, ErrorLevelEnum.Question,
                                          new ButtonStrings(null, null, "lblOK", "lblCancel", null, null));
            if (result.Item1 == ResultEnum.Ok)
            {
                SystemKeys.Add(result.Item2);
            }
        }
        #endregion

        #region IResetCustomSetting
        /// <summary>
        /// Per-group flags; a group never set reads as false in GetCustomSettings.
        /// </summary>
        private readonly Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        public void ResetCustomSetting(string groupName)
        {
        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public bool GetCustomSettings(string groupName)
        {
            // Returns false for unknown groups instead of throwing.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            // Adds the group or overwrites its flag; the empty property name tells bindings that
            // all properties may have changed.
            _customSettings[groupName] = value;
            RaisePropertyChanged(string.Empty);
        }
        #endregion

        /// <summary>
        /// The order matters: ChangeDetector records originals before Description gets its
        /// localized default, and ReadFromConfig calls SetOriginals again after loading.
        /// </summary>
        public CollectionTaskBasisSettingsViewModel(CollectionTaskOverviewViewModel parent)
        {
            _parent = parent;

            i18nString = new I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" };
            InitChangeDetector();

            // The value list shows this object's properties; its CheckLevel changes feed into the
            // group's check level through Basic_PropertyChanged.
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();

            PropertyChangedEventManager.AddHandler(ValueListViewModel, Basic_PropertyChanged, "CheckLevel");
            // The regex filter keeps only properties whose Group attribute starts with
            // BasisSettings.
            ValueListViewModel.Groupfilter = "^BasisSettings";
            ValueListViewModel.Model = this;

            // Count changes of ChannelList recompute the check level and refresh the parent's
            // add-channel buttons.
            PropertyChangedEventManager.AddHandler(ChannelList, Basic_PropertyChanged, "Count");

            // Count changes of SelectedChannels re-evaluate whether DeleteSelectedChannelsCmd can
            // run.
            PropertyChangedEventManager.AddHandler(SelectedChannels, SelectedChannels_PropertyChanged, "Count");

            Description = i18nString["lblHeaderConfigReportCollectionTasks"] as string;
        }

        private IValueListViewModel _valueListViewModel;

        public IValueListViewModel ValueListViewModel
        {
            get => _valueListViewModel;
            protected set => _valueListViewModel = value;
        }

        /// <summary>
        /// Default arguments let it be called directly as well as serve as an event handler.
        /// </summary>
        private void SelectedChannels_PropertyChanged(object sender = null, PropertyChangedEventArgs e = null)
        {
            DeleteSelectedChannelsCmd.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Shared handler for channel properties, the value list's CheckLevel and ChannelList's
        /// Count; it is also called directly without arguments, in which case e is null and the
        /// default branch runs.
        /// </summary>
        private void Basic_PropertyChanged(object sender = null, PropertyChangedEventArgs e = null)
        {
            switch (e?.PropertyName)
            {
                case "SelectedKey":
                    // A changed key alters the channel's segment in ChannelListHash; this branch
                    // does not recompute the check level.
                    UpdateChannelListHash();
                    break;
                case "Count":
                    // Group check level is the worst of the value list's level and every channel's
                    // level.
                    CfgGroup.CheckLevel = CheckResult.GetWorst(ValueListViewModel.CheckLevel, 
                         CheckResult.GetWorst(ChannelList.Select(x => x.CheckLevel)));
                    // Assigned channels changed, so the set of channels still free for other tasks
                    // changed too.
                    _parent.UpdateEnabledOfAddChannelsButtons();
                    break;
                default:
                    CfgGroup.CheckLevel = CheckResult.GetWorst(ValueListViewModel.CheckLevel, 
                        CheckResult.GetWorst(ChannelList.Select(x => x.CheckLevel)));
                    break;
            }
        }

        private void InitChangeDetector()
        {
            // SetHasChanges writes ChangeDetector's verdict into HasChanges, which notifies
            // bindings.
            ChangeDetector = new ChangeDetector<CollectionTaskBasisSettingsViewModel>(this)
                             {
                                 SetHasChanges = x => HasChanges = x
                             };
            ChangeDetector.Add(x => x.Enabled);
            ChangeDetector.Add(x => x.Description);
            ChangeDetector.Add(x => x.CaptureDuration);
            ChangeDetector.Add(x => x.SampleFrequency);
            // List contents are tracked through ChannelListHash, so list edits count as changes
            // only once UpdateChannelListHash has run.
            ChangeDetector.Add(x => x.ChannelListHash);
            // Current values become the baseline against which later edits are compared.
            ChangeDetector.SetOriginals();
        }

        private bool _hasChanges;

        public bool HasChanges
        {
            get => _hasChanges;
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        #region ChannelListHash
        private void UpdateChannelListHash()
        {
            // Builds one "(R..-S..-K..)" segment per channel in list order, e.g. rack 1, slot 2
            // and key text "A" give "(R1-S2-KA)"; an empty list gives an empty string, and
            // reordering channels changes the result.
            var stringBuilder = new System.Text.StringBuilder();
            foreach (var channel in ChannelList)
            {
                stringBuilder.AppendFormat("(R{0}-S{1}-K{2})", channel.RackId, channel.SlotId, SystemKey.Convert(channel.SelectedKey));
            }
            ChannelListHash = stringBuilder.ToString();
        }

        private string _channelListHash;

        public string ChannelListHash
        {
            get => _channelListHash;
            set
            {
                _channelListHash = value;
                RaisePropertyChanged("ChannelListHash");
            }
        }

        #endregion

        #region IProfilePart Implementation

        private IEnumerable<ProfileConfigGroup> _configGroups;

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            // Created once on first read and reused afterwards.
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }

                return _configGroups;
            }
        }
        
        /// <summary>
        /// Passed to the config group as its report delegate; it emits four items for the parent's
        /// group at the given level, then each channel's items one level deeper under
        /// "ParentName.ChannelName".
        /// </summary>
        List<ReportItem> GetReportItems(int hierarchie = 0)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(hierarchie: {1})", MethodBase.GetCurrentMethod().Name, hierarchie);
            }

            var result = new List<ReportItem>();

            if (Log.IsDebugEnabled)
            {
                // Both placeholders refer to argument 0, so DisplayName appears twice.
                Log.DebugFormat("Groupname: {0} / GroupKey: {0}", _parent.DisplayName);
            }

            // PropsOrder orders the items within the group: 10 enabled, 20 name, 30 frequency, 40
            // duration, independent of the order in which they are added.
            result.Add(new ReportItem()
            {
                Group = _parent.DisplayName,
                GroupKey = _parent.DisplayName,
                GroupHierarchie = hierarchie,
                Description = i18nString["lblName"] as string,
                StringValue = Description,
                GroupOrder = 10,
                PropsOrder = 20,
            });
            result.Add(new ReportItem()
            {
                Group = _parent.DisplayName,
                GroupKey = _parent.DisplayName,
                GroupHierarchie = hierarchie,
                Description = i18nString["lblFMax_SampleFreq"] as string,
                StringValue = i18nString[FmaxString] as string,
                GroupOrder = 10,
                PropsOrder = 30,
                Unit = I18nManager.GetUnitName("unit_hertz"),
            });
            result.Add(new ReportItem()
            {
                Group = _parent.DisplayName,
                GroupKey = _parent.DisplayName,
                GroupHierarchie = hierarchie,
                Description = i18nString["lblEnabled"] as string,
                StringValue = (Enabled ? i18nString["lblYes"] : i18nString["lblNo"]) as string,
                GroupOrder = 10,
                PropsOrder = 10,
            });
            result.Add(new ReportItem()
            {
                Group = _parent.DisplayName,
                GroupKey = _parent.DisplayName,
                GroupHierarchie = hierarchie,
                Description = i18nString["lblOnDemandDuration"] as string,
                NumericValue = CaptureDuration,
                GroupOrder = 10,
                PropsOrder = 40,
                Unit = I18nManager.GetUnitName("unit_second"),
            });

            foreach (var channel in ChannelList)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("ch: Groupname/GroupKey: {0} (= {1} + {2}), hierarchie: {3}", 
                        _parent.DisplayName + "." + channel.Name, 
                        _parent.DisplayName, 
                        channel.Name, 
                        hierarchie + 1);
                }
                // Channel groups are keyed by parent name plus channel name, which nests them
                // under this task's group at hierarchie + 1.
                result.AddRange(channel.GetReportItems(hierarchie + 1, 
                                _parent.DisplayName + "." + channel.Name));
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }

            return result;
        }

        private ProfileConfigGroup _cfgGroup;

        private ProfileConfigGroup CfgGroup
        {
            get
            {
                // Created on first access; Basic_PropertyChanged reads CfgGroup too, so the first
                // check-level update may be what creates it.
                if (_cfgGroup == null)
                {
                    List<SimpleSummaryProp> summaryProps = null;
                    // Arguments: module "SeldaRen", label key "lblBasic", a view factory binding
                    // the view to the given model, this object, a summary with null props, and
                    // GetReportItems.
                    _cfgGroup = new I18nProfileConfigGroup(
                        "SeldaRen",
                        "lblBasic",
                        (x) => new CollectionTaskBasisSettingsView { DataContext = x },
                        this,
                        new WendyGroupSummary(summaryProps),
                        GetReportItems
                    );
                }

                return _cfgGroup;
            }
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // A single-element list holding the same CfgGroup instance used for check-level
            // updates.
            var result = new List<ProfileConfigGroup>
            {
                CfgGroup
            };
            return result;

        }
        #endregion

        #region ChangeDetector
        private ChangeDetector<CollectionTaskBasisSettingsViewModel> ChangeDetector;
        #endregion

        public string FmaxString
        {
            get
            {
                // Reads EnumItemDisplayNameAttribute entries on SnapshotFrequencies by reflection
                // on every call and returns the DisplayName for SampleFrequency, or null when no
                // entry matches.
                return typeof(SnapshotFrequencies)
                   .GetAttributeValues<EnumItemDisplayNameAttribute, EnumItemDisplayNameAttribute>(x => x)
                   .FirstOrDefault(x => x.EnumValue.Equals(SampleFrequency))?.DisplayName;
            }
        }

        private AbstractConfigProfile _profile;

        /// <summary>
        /// Set by the owner; GetLeftOverChannels, ReadFromConfig and SystemKeys behave as described
        /// only when it is a SnapshotServiceProfile.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get => _profile;
            set => _profile = value;
        }

        #region serialization/deserialization

        public void ReadFromConfig(WendyBaseInterface.Config.AbstractServiceConfig config, string path)
        {
            // Values sit below path + ".Basic."; missing ones fall back to true, an empty string
            // and 4000 ms.
            Enabled = config.ConfigBson.GetElementValueOrFallback(path + ".Basic.Enabled", true);
            Description = config.ConfigBson.GetElementValueOrFallback(path + ".Basic.Description", string.Empty);
            // Milliseconds become seconds, e.g. 2500 gives 2.5.
            CaptureDuration = config.ConfigBson.GetElementValueOrFallback(path + ".Basic.CaptureDuration", (uint)4000) / 1000d;
            var fmax = config.ConfigBson.GetElementValueOrFallback(path + ".Basic.Fmax", 3000); // Frequency
            // Frequencies in hertz map to enum members; any unlisted value such as 5000 becomes
            // F3k.
            switch (fmax)
            {
                case 3000:
                    SampleFrequency = SnapshotFrequencies.F3k;
                    break;
                case 6000:
                    SampleFrequency = SnapshotFrequencies.F6k;
                    break;
                case 12000:
                    SampleFrequency = SnapshotFrequencies.F12k;
                    break;
                case 24000:
                    SampleFrequency = SnapshotFrequencies.F24k;
                    break;
                case 48000:
                    SampleFrequency = SnapshotFrequencies.F48k;
                    break;
                case 96000:
                    SampleFrequency = SnapshotFrequencies.F96k;
                    break;
                default:
                    SampleFrequency = SnapshotFrequencies.F3k;
                    break;
            }

            // With no Channels node nothing is loaded, but the hash and originals are still reset
            // below.
            var elementsToProceed = config.ConfigBson.GetElement(path + ".Channels") as BsonParser.BsonNode;

            if (elementsToProceed != null)
            {
                foreach (var element in elementsToProceed.Elements.OfType<BsonParser.BsonNode>())
                {
                    var elementPath = path + ".Channels." + element.ElementName;
                    // An element is skipped unless Rack, Slot and ChannelNo all exist; Key is
                    // optional and defaults to an empty string.
                    if (config.ConfigBson.PathExist(elementPath + ".Rack")
                        && config.ConfigBson.PathExist(elementPath + ".Slot")
                        && config.ConfigBson.PathExist(elementPath + ".ChannelNo"))
                    {
                        byte rack = config.ConfigBson.GetElementValue<byte>(elementPath + ".Rack");
                        byte slot = config.ConfigBson.GetElementValue<byte>(elementPath + ".Slot");
                        byte ch = config.ConfigBson.GetElementValue<byte>(elementPath + ".ChannelNo");
                        string val = config.ConfigBson.GetElementValueOrFallback(elementPath + ".Key", string.Empty);
                        // Loaded channels are appended to ChannelList without clearing it, and
                        // only when Profile is a SnapshotServiceProfile.
                        if (Profile is SnapshotServiceProfile profile)
                        {
                            // Refreshes the profile's channels whenever its SelectedGroup changes.
                            PropertyChangedEventManager.AddHandler(Profile, UpdateChannelList, "SelectedGroup");

                            var key = SystemKey.Convert(val);
                            // Keys read from the config join the profile's shared key list once
                            // each.
                            if (!SystemKeys.Contains(key))
                            {
                                SystemKeys.Add(key);
                            }

                            var allChannels = profile.GetAllChannelList();
                            // A profile channel with matching rack, slot and channel number is
                            // reused and gets the stored key.
                            var chItem = allChannels.FirstOrDefault(
                                x => (x.RackId == rack) && (x.SlotId == slot) && (x.ChannelNo == ch));
                            if (chItem != null)
                            {
                                chItem.SelectedKey = key;
                            }
                            else
                            {
                                // With no match, a new item is built, e.g. rack 1, slot 2, channel
                                // 3 gives Card "R1_S2_ch3", and added to the profile's list so
                                // later lookups find it.
                                chItem = new ChannelItem()
                                {
                                    RackId = rack,
                                    SlotId = slot,
                                    ChannelNo = ch,
                                    SelectedKey = key,
                                    Card = $"R{rack}_S{slot}_ch{ch}",
                                    Measurement = "",
                                    CheckLevel = CheckLevel.Ok,
                                };
                                allChannels.Add(chItem);
                            }

                            PropertyChangedEventManager.AddHandler(chItem, Basic_PropertyChanged, "");
                            // Adding raises the Count handler, which recomputes the check level
                            // for each loaded channel.
                            ChannelList.Add(chItem);
                        }
                    }
                }
            }
            UpdateChannelListHash();
            // Loaded values become the baseline, so a freshly read config does not count as
            // changed.
            ChangeDetector.SetOriginals();
        }

        private void UpdateChannelList(object sender, PropertyChangedEventArgs e)
        {
            if (Profile is SnapshotServiceProfile profile)
            {
                profile.UpdateChannels();
            }
        }

        public ObservableCollection<SystemKey> SystemKeys => (Profile as SnapshotServiceProfile)?.SystemKeys;

        public void WriteToConfig(WendyBaseInterface.Config.AbstractServiceConfig config, string path)
        {
            config.ConfigBson.SetElement(path + ".Basic.Enabled", Enabled);
            config.ConfigBson.SetElement(path + ".Basic.Description", Description);
            // Seconds become whole milliseconds by truncation, e.g. 1.2345 gives 1234.
            config.ConfigBson.SetElement(path + ".Basic.CaptureDuration", (uint)(CaptureDuration * 1000));
            // Always written as false.
            config.ConfigBson.SetElement(path + ".Basic.UseAnyChannel", false);
            // Mirrors the mapping in ReadFromConfig; any other member is written as 3000.
            switch (SampleFrequency)
            {
                case SnapshotFrequencies.F3k:
                    config.ConfigBson.SetElement(path + ".Basic.Fmax", 3000);
                    break;
                case SnapshotFrequencies.F6k:
                    config.ConfigBson.SetElement(path + ".Basic.Fmax", 6000);
                    break;
                case SnapshotFrequencies.F12k:
                    config.ConfigBson.SetElement(path + ".Basic.Fmax", 12000);
                    break;
                case SnapshotFrequencies.F24k:
                    config.ConfigBson.SetElement(path + ".Basic.Fmax", 24000);
                    break;
                case SnapshotFrequencies.F48k:
                    config.ConfigBson.SetElement(path + ".Basic.Fmax", 48000);
                    break;
                case SnapshotFrequencies.F96k:
                    config.ConfigBson.SetElement(path + ".Basic.Fmax", 96000);
                    break;
                default:
                    config.ConfigBson.SetElement(path + ".Basic.Fmax", 3000);
                    break;
            }
            // Channels are written as elements "1", "2", ... in list order; ReadFromConfig accepts
            // any child names under Channels.
            var i = 0;
            foreach (var channel in ChannelList)
            {
                i = i + 1;
                config.ConfigBson.SetElement(path + ".Channels." + i.ToString() + ".Rack", channel.RackId);
                config.ConfigBson.SetElement(path + ".Channels." + i.ToString() + ".Slot", channel.SlotId);
                config.ConfigBson.SetElement(path + ".Channels." + i.ToString() + ".ChannelNo", channel.ChannelNo);
                config.ConfigBson.SetElement(path + ".Channels." + i.ToString() + ".Key", SystemKey.Convert(channel.SelectedKey));
            }
        }
        #endregion

        #region Checks

        /// <summary>
        /// Returns null when the name is present; otherwise a CheckResult with a localized "can't
        /// be empty" message and the Description property attached.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult DescriptionNotNull()
        {
            var result = new CheckResult();
            var lm = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Reads the backing field, so whitespace-only names fail just as empty ones do.
            if (string.IsNullOrWhiteSpace(_description))
            {
                result.Message = string.Format(
                    lm
                    .GetResourceDictionary("SharedDictionaries_Gobal")["msgPropX_CantBeEmpty"] as string,
                        PropertyHelper.GetDisplayName(() => Description, "SeldaRen"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Description));
                return result;
            }

            return null;
        }
        #endregion
    }
}
