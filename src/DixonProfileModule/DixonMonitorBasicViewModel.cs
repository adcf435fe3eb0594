/*
 * Holds the basic identification settings of a profile (card, machine, plant, area, system name,
 * user, last change, configuration version) and up to four operating-mode names. It loads them
 * from the BasisInfo block of an AtgContainer and writes them back to the same block and to the
 * container's status metadata. A ChangeDetector compares current values against snapshots taken at
 * construction and after each load, and reports differences through HasChanges. The config group
 * with its view, summary and report items is built lazily. Two value-list view models, filtered to
 * the Card and Machine groups, feed their check levels into that group. The group must exist
 * before either check level changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Prism.Mvvm;
using CommonDeviceInterface.Profile;
using CommonDAVFramework.ViewModel;
using System.ComponentModel;
using CommonDAVFramework.Helper;
using CommonDAVFramework.Attributes;
using CommonUIInterfaces.I18n;
using CommonUIInterface.DateAndTime;
using DixonProfileModule.Interfaces;
using CommonServiceLocator;
using CommonUIInterface.Properties;
using DravaRia.AtgCommunication;
using BsonParser;
using System.Reflection;
using System.Windows.Controls;
using CommonAdministrativeInterface.UserAuthorisation;
using System.Linq.Expressions;
using WendyProfilModule.Groups;
using WendyProfileModule;
using CommonAdministrativeInterface.Reporting;

namespace DixonProfileModule
{


    /// <summary>
    /// The I18N attribute names the resource module whose labels (lblBasic, lblNone,
    /// lblOperationMode...) localise this view model's display names.
    /// </summary>
    [I18NAttribute("DixonProfileModule")]
    public class DixonMonitorBasicViewModel : BindableBase, IBasicOperationModeSettings, IProfilePart
    {
        #region Enum
        /// <summary>
        /// The display-name attributes map each count to a label; NONE uses a localised key, the
        /// others show the digit itself.
        /// </summary>
        [EnumItemDisplayName(OpModesCountEnum.NONE, "lblNone")]
        [EnumItemDisplayName(OpModesCountEnum.ONE, "1")]
        [EnumItemDisplayName(OpModesCountEnum.TWO, "2")]
        [EnumItemDisplayName(OpModesCountEnum.THREE, "3")]
        [EnumItemDisplayName(OpModesCountEnum.FOUR, "4")]
        public enum OpModesCountEnum
        {
            /// <summary>
            /// The numeric values equal the number of modes, so casts to uint or int give the count
            /// directly, for example THREE becomes 3.
            /// </summary>
            NONE = 0,

            ONE = 1,

            TWO = 2,

            THREE = 3,

            FOUR = 4
        }
        #endregion
        #region Fields

        /// <summary>
        /// Per-group flags for the custom-settings members; a group with no entry reads as false.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();
        /// <summary>
        /// Created in InitChangeDetector, so it is null until the constructor reaches that call.
        /// </summary>
        protected ChangeDetector<DixonMonitorBasicViewModel> ChangeDetector;

        /// <summary>
        /// Resolved from the service locator when the instance is created, because field
        /// initialisers run before the constructor body.
        /// </summary>
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        private ICurrentUser currentUser;

        /// <summary>
        /// Cache for ConfigGroups; null means CreateConfigGroups has not run yet.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups = null;
        /// <summary>
        /// Created on first access to CardViewModel; the same goes for _machineViewModel through
        /// MachineViewModel.
        /// </summary>
        private IValueListViewModel _cardViewModel = null;
        private IValueListViewModel _machineViewModel = null;
        /// <summary>
        /// Set only by CreateConfigGroups; AggregateChecks writes the combined check level into it.
        /// </summary>
        private I18nProfileConfigGroup cfgGroup;

        private bool _hasChanges = false;
        private string _systemName = "ATG-System";
        private string _cardName = "";
        private string _plant = "";
        private string _block = "";
        private string _machine = "";
        private string _user = "";
        /// <summary>
        /// Starts with the current display time so a new profile shows a value before anything is
        /// loaded; ReadFromContainer replaces it.
        /// </summary>
        private string _lastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
        private string _machineStudioVersion = "";
        private bool _displayRackName = false;

        private AbstractConfigProfile _profile;

        private bool _operatingModeAvailable = false;
        /// <summary>
        /// Starts at NONE, so no mode names are written or checked until a count is chosen or
        /// loaded.
        /// </summary>
        private OpModesCountEnum _operatingModesAmount = OpModesCountEnum.NONE;

        /// <summary>
        /// Default names apply when a container gives no name for a mode; ReadFromContainer
        /// overwrites only the names within the loaded count.
        /// </summary>
        private string _operationModeName_1 = "Operation mode 1";
        private string _operationModeName_2 = "Operation mode 2";
        private string _operationModeName_3 = "Operation mode 3";
        private string _operationModeName_4 = "Operation mode 4";
        #endregion

        #region Constructor
        /// <summary>
        /// Sets User and CardName before InitChangeDetector, so the snapshot taken there treats
        /// both as unchanged.
        /// </summary>
        public DixonMonitorBasicViewModel(string cardName)
        {

            currentUser = ServiceLocator.Current.GetInstance<ICurrentUser>();
            // The current user's names become the initial User value; a later ReadFromContainer
            // replaces them with the value stored in the container, or "" if it holds none.
            User = currentUser.NamesOnly;

            CardName = cardName;
            InitChangeDetector();
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Registers every tracked property and takes the first snapshot; the detector pushes its
        /// result into HasChanges through the SetHasChanges delegate.
        /// </summary>
        private void InitChangeDetector()
        {
            ChangeDetector = new ChangeDetector<DixonMonitorBasicViewModel>(this);
            // HasChanges has a protected setter, so this lambda is the route by which the detector
            // updates it.
            ChangeDetector.SetHasChanges = x => HasChanges = x;

            ChangeDetector.Add(x => x.Plant);
            ChangeDetector.Add(x => x.Block);
            // there is not control for user since it is read only and can not be changed by the user
            ChangeDetector.Add(x => x.User);
            ChangeDetector.Add(x => x.Machine);
            ChangeDetector.Add(x => x.CardName);
            // there is not control for last change, since it is read only and can not be changed by the user
            ChangeDetector.Add(x => x.LastChange);
            ChangeDetector.Add(x => x.SystemName);
            // there is not control for machine studio version, since it is read only and can not be changed by the user
            ChangeDetector.Add(x => x.MachineStudioVersion);
            //Control for amount of operationmodes
            ChangeDetector.Add(x => x.OperatingModesAmount);
            //Controll for operationmode names
            ChangeDetector.Add(x => x.OperationModeName_1);
            ChangeDetector.Add(x => x.OperationModeName_2);
            ChangeDetector.Add(x => x.OperationModeName_3);
            ChangeDetector.Add(x => x.OperationModeName_4);

            // Snapshot of the values assigned so far; a property counts as changed only once it
            // differs from this baseline.
            ChangeDetector.SetOriginals();
        }

        /// <summary>
        /// Loads the settings from the container. Missing string paths become "", which differs
        /// from the constructor defaults. The final SetOriginals call makes the loaded values the
        /// new unchanged baseline.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer configContainer)
        {
            // WriteToContainer uses the same block arguments, so both methods read and write the
            // same BasisInfo block.
            var configBasis = configContainer.GetBlock<BasisInfo>(10, 1);

            // PathExist is checked before GetValue, so an absent key gives "" rather than going
            // through GetValue.
            Plant = configBasis.PathExist("Info.Plant") ? configBasis.GetValue<string>("Info.Plant") : "";
            Block = configBasis.PathExist("Info.Block") ? configBasis.GetValue<string>("Info.Block") : "";
            User = configBasis.PathExist("Info.User") ? configBasis.GetValue<string>("Info.User") : "";
            Machine = configBasis.PathExist("Info.Machine") ? configBasis.GetValue<string>("Info.Machine") : "";
            CardName = configBasis.PathExist("Info.CardName") ? configBasis.GetValue<string>("Info.CardName") : "";
            MachineStudioVersion = configBasis.PathExist("Info.ConfigurationVersion") ? configBasis.GetValue<string>("Info.ConfigurationVersion") : "";

            // SystemName is read from the container only when DisplayRackName is true; otherwise
            // it keeps its current value, initially "ATG-System".
            if (DisplayRackName)
            {
                SystemName = configBasis.GetValueOrFallback<string>("Info.RackName", @"");
            }

            // Any exception inside this block is swallowed. Properties assigned before the failure
            // keep their new values, and the rest keep their previous ones.
            try
            {
                if (configBasis.PathExist(@"Info.OpMode.Count"))
                {
                    // Example: a stored count of 2 sets OperatingModesAmount to TWO and reads
                    // Name.1 and Name.2. Names 3 and 4 keep their earlier values.
                    uint amountOpMode = configBasis.GetValue<uint>(@"Info.OpMode.Count");
                    // The count is parsed from its decimal text into the enum; the numeric values
                    // line up with the counts as shown in the enum declaration.
                    OperatingModesAmount = (OpModesCountEnum)Enum.Parse(typeof(OpModesCountEnum), amountOpMode.ToString());

                    if (amountOpMode > 0)
                    {
                        OperationModeName_1 = (configBasis.GetValue<string>("Info.OpMode.Name.1"));
                    }
                    if (amountOpMode > 1)
                    {
                        OperationModeName_2 = (configBasis.GetValue<string>("Info.OpMode.Name.2"));
                    }
                    if (amountOpMode > 2)
                    {
                        OperationModeName_3 = (configBasis.GetValue<string>("Info.OpMode.Name.3"));
                    }
                    if (amountOpMode > 3)
                    {
                        OperationModeName_4 = (configBasis.GetValue<string>("Info.OpMode.Name.4"));
                    }
                }
            }
            catch { }

            // A missing LastChange falls back to the current UTC time, so a profile that has never
            // been saved shows the moment it was loaded.
            DateTime lastChg = configBasis.GetValueOrFallback<DateTime>("Info.LastChange", DateTime.UtcNow);
            LastChange = DateAndTimeFormater.ToDisplayDateTime(lastChg, DateTimeFormatEnum.DateAndTime);
            // Re-snapshot after loading so that the loaded values, not the constructor defaults,
            // are the baseline for HasChanges.
            ChangeDetector.SetOriginals();
        }

        /// <summary>
        /// The list is built once and then cached, so later changes to CardName or Machine do not
        /// rebuild the group.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                    _configGroups = CreateConfigGroups();
                return _configGroups;
            }
        }

        /// <summary>
        /// Created lazily from the service locator and bound to this object as its model. Its
        /// Groupfilter regex limits it to properties in the "Card" group.
        /// </summary>
        public IValueListViewModel CardViewModel
        {
            get
            {
                if(_cardViewModel is null)
                {
                    _cardViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();

                    // Whenever CheckLevel changes, the combined level is recalculated.
                    // PropertyChangedEventManager subscribes through the WPF weak-event pattern.
                    System.ComponentModel.PropertyChangedEventManager.AddHandler(_cardViewModel, (e, s) => AggregateChecks(), nameof(_cardViewModel.CheckLevel));

                    _cardViewModel.Groupfilter = "^Card$";
                    _cardViewModel.Model = this;
                }

                return _cardViewModel;
            }
        }

        /// <summary>
        /// Mirrors CardViewModel but filters to properties grouped as "Machine".
        /// </summary>
        public IValueListViewModel MachineViewModel
        {
            get
            {
                if (_machineViewModel is null)
                {
                    _machineViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();

                    System.ComponentModel.PropertyChangedEventManager.AddHandler(_machineViewModel, (e, s) => AggregateChecks(), nameof(_machineViewModel.CheckLevel));
                    
                    _machineViewModel.Groupfilter = "^Machine$";
                    _machineViewModel.Model = this;
                }

                return _machineViewModel;
            }
        }


        /// <summary>
        /// Pushes the worse of the two lists' check levels into the config group. It relies on
        /// cfgGroup, so CreateConfigGroups must have run first. It also creates whichever list view
        /// model does not yet exist.
        /// </summary>
        private void AggregateChecks()
        {
            cfgGroup.CheckLevel = CheckResult.GetWorst(MachineViewModel.CheckLevel, CardViewModel.CheckLevel);
        }

        /// <summary>
        /// Builds the single "lblBasic" group. Its view is a DixonBasicView bound to the given
        /// object, its summary shows card and machine, and GetReportItems supplies its report rows.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var res = new List<ProfileConfigGroup>();

            var card = PropertyHelper.GetLocalizedString("lblCardName", "SharedDictionaries_Gobal");
            var machine = PropertyHelper.GetLocalizedString("lblMachine", "SharedDictionaries_Gobal");

            // The summary entries are given the CardName and Machine strings as they are when this
            // method runs.
            var predefinedSummaryProps = new List<SimpleSummaryProp>
            {
                new SimpleSummaryProp {Descr = card, Value = CardName},
                new SimpleSummaryProp {Descr = machine, Value = Machine}
            };

            cfgGroup = new I18nProfileConfigGroup(
                "DixonProfileModule",
                "lblBasic",
                p => new DixonBasicView{ DataContext = p },
                this,
                new WendyGroupSummary(predefinedSummaryProps) { Type = GroupType.Basic, Channel = ChannelEnum.Common, Column = OverviewColumn.None, MeasureName = "lblBasic"},
                GetReportItems);

            // Assigning cfgGroup here is what enables AggregateChecks; the returned list holds
            // only this group.
            res.Add(cfgGroup);

            return res;
        }

        /// <summary>
        /// Builds seven report rows in one "Administration" group, ordered by PropsOrder from 100
        /// to 160 in steps of 10. Operating modes and SystemName are not included.
        /// </summary>
        protected virtual List<ReportItem> GetReportItems(int hierarchie)
        {
            // Labels come from the shared dictionary; a key whose value is not a string gives a
            // null Description because of the "as string" cast.
            var dict = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
            var properties = new List<ReportItem>
                        {
                            new ReportItem() { Description = dict["lblCardName"] as string, StringValue = CardName, Group = "Administration", GroupKey = "aaaFirstGroup", GroupOrder = 10, PropsOrder = 100},
                            new ReportItem() { Description = dict["lblMachine"] as string, StringValue = Machine, Group = "Administration", GroupKey = "aaaFirstGroup", GroupOrder = 10, PropsOrder = 110},
                            new ReportItem() { Description = dict["lblArea"] as string, StringValue = Block, Group = "Administration", GroupKey = "aaaFirstGroup", GroupOrder = 10, PropsOrder = 120},
                            new ReportItem() { Description = dict["lblPlant"] as string, StringValue = Plant, Group = "Administration", GroupKey = "aaaFirstGroup", GroupOrder = 10, PropsOrder = 130},
                            new ReportItem() { Description = dict["lblUser"] as string, StringValue = User, Group = "Administration", GroupKey = "aaaFirstGroup", GroupOrder = 10, PropsOrder = 140},
                            new ReportItem() { Description = dict["lblLastChange"] as string, StringValue = LastChange, Group = "Administration",  GroupKey = "aaaFirstGroup", GroupOrder = 10, PropsOrder = 150},
                            new ReportItem() { Description = dict["lblMachineStudioVersion"] as string, StringValue = MachineStudioVersion, Group = "Administration", GroupKey = "aaaFirstGroup", GroupOrder = 10, PropsOrder = 160 }
            };
            return properties;
        }

        /// <summary>
        /// Writes the editable values to the BasisInfo block, then copies card information into the
        /// status metadata. User and LastChange are not written to the BasisInfo block.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            var configBasis = configContainer.GetBlock<BasisInfo>(10, 1);
            //we have to fix the profile BasisInfo so that we have a profile version
            MyAssemblyInfo myAssemblyInfo = new MyAssemblyInfo();
            // The same InformationalVersion is stored under both Profile.ConfigurationVersion and
            // Info.ConfigurationVersion.
            configBasis.SetValue("Profile.ConfigurationVersion", myAssemblyInfo.InformationalVersion);

            configBasis.SetValue("Info.Machine", Machine);
            configBasis.SetValue("Info.CardName", CardName);
            configBasis.SetValue("Info.Plant", Plant);
            configBasis.SetValue("Info.Block", Block);

            // Info.RackName is written only when DisplayRackName is true, matching the condition
            // used when reading it.
            if (DisplayRackName)
            {
                configBasis.SetValue("Info.RackName", SystemName);
            }
            configBasis.SetValue("Info.ConfigurationVersion", myAssemblyInfo.InformationalVersion);
 
            // Example: TWO becomes 2, so Count=2 and only Name.1 and Name.2 are written. This
            // method leaves keys for higher modes untouched.
            var amountOpMode = (uint)OperatingModesAmount;
            configBasis.SetValue("Info.OpMode.Count", amountOpMode);
            if (amountOpMode > 0)
            {
                configBasis.SetValue("Info.OpMode.Name.1", OperationModeName_1);
            }
            if (amountOpMode > 1)
            {
                configBasis.SetValue("Info.OpMode.Name.2", OperationModeName_2);
            }
            if (amountOpMode > 2)
            {
                configBasis.SetValue("Info.OpMode.Name.3", OperationModeName_3);
            }
            if (amountOpMode > 3)
            {
                configBasis.SetValue("Info.OpMode.Name.4", OperationModeName_4);
            }

            // The metadata is fetched, changed in memory and then stored back with
            // SetStatusMetaData. Element changes made after that call would not reach the
            // container.
            BsonDocument bsonMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            // Write now to the metaPart
            bsonMetaData.SetElement("GUI.CardInfo.CardName.C", CardName);
            bsonMetaData.SetElement("GUI.CardInfo.ConfigurationVersion.C", myAssemblyInfo.InformationalVersion);
            if (DisplayRackName)
            {
                bsonMetaData.SetElement("GUI.CardInfo.SystemName.C", SystemName);
            }
            // Adds the plant, area, machine and Data.General entries to the same document before
            // it is stored.
            WriteCardNameAndCo(bsonMetaData);
            ProfileHelper.SetStatusMetaData(configContainer, bsonMetaData);
        }

        /// <summary>
        /// Writes card identity into two metadata areas: GUI.CardInfo entries and entries under the
        /// "Data.General" prefix built below.
        /// </summary>
        private void WriteCardNameAndCo(BsonDocument bson)
        {
            bson.SetElement("GUI.CardInfo.Plant.C", Plant);
            bson.SetElement("GUI.CardInfo.Area.C", Block);
            bson.SetElement("GUI.CardInfo.Machine.C", Machine);
            MyAssemblyInfo myAssemblyInfo = new MyAssemblyInfo();
            bson.SetElement("GUI.CardInfo.ConfigurationVersion.C", myAssemblyInfo.InformationalVersion);

            // The prefix is built in two steps; the result is always "Data.General".
            string path = "Data";
            path += ".General";


            if(DisplayRackName)
            {
                bson.SetElement(path + ".CardName.C", CardName);
            }
            bson.SetElement(path + ".CardName.C", CardName);
            bson.SetElement(path + ".MachineName.C", Machine);
            bson.SetElement(path + ".AreaName.C", Block);
            bson.SetElement(path + ".PlantName.C", Plant);

            bson.SetElement(path + ".ConfigurationVersion.C", myAssemblyInfo.InformationalVersion);

            //workaround our agent didnt send the SystemName after it wrote the Config to Bootp so we have to make it change
            if (DisplayRackName)
            {
                // Registers SystemName with the change detector again, inside a method that writes
                // the container, when a rack name is shown.
                ChangeDetector.Add(x => x.SystemName);
            }
        }


        #endregion

        #region ICustomSettings Members

        public void ResetCustomSetting(string groupName)
        {

        }

        /// <summary>
        /// Only the literal group name "^Basic$" reports no custom settings; any other name,
        /// including null, returns true.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            if (groupName == "^Basic$") return false;

            return true;
        }

        public bool GetCustomSettings(string groupName)
        {
            // The key check avoids a KeyNotFoundException, so unknown groups read as false.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty property name signals to WPF bindings that all properties of this object
            // may have changed.
            RaisePropertyChanged(string.Empty);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Set only through ChangeDetector; raises change notification even when the value is
        /// unchanged.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        /// <summary>
        /// Card-group text limited by its Cardinality attribute to 64 ascii. Its Visible condition
        /// refers to DisplayRackName by name, so renaming that property breaks the condition.
        /// </summary>
        [DisplayName("lblSystemName")]
        [Description("lblSystemName")]
        [Group("Card")]
        [Cardinality(64, "ascii")]
        [Visible("!DisplayRackName")]
        [Order(5)]
        public string SystemName
        {
            get { return _systemName; }
            set
            {
                _systemName = value;
                RaisePropertyChanged(nameof(SystemName));
            }
        }

        /// <summary>
        /// Hidden from the generated editor; it decides whether SystemName is read from and written
        /// to the rack name entries. It raises no change notification.
        /// </summary>
        [Visible(false)]
        public bool DisplayRackName
        {
            get { return _displayRackName; }
            set { _displayRackName = value; } 
        }

        /// <summary>
        /// Important marks this as one of the key identification values; Order 10 puts it directly
        /// after SystemName (5) in the Card group.
        /// </summary>
        [Important(true)]
        [DisplayName("lblCardName")]
        [Description("lblCardName")]
        [Group("Card")]
        [Cardinality(64, "ascii")]
        [Order(10)]
        public string CardName
        {
            get { return _cardName; }
            set
            {
                _cardName = value;
                RaisePropertyChanged(nameof(CardName));
            }
        }

        [DisplayName("lblPlant")]
        [Description("lblPlant")]
        [Group("Machine")]
        [Cardinality(64, "ascii")]
        [Order(40)]
        public string Plant
        {
            get { return _plant; }
            set
            {
                _plant = value;
                RaisePropertyChanged(nameof(Plant));
            }
        }

        [DisplayName("lblArea")]
        [Description("lblArea")]
        [Group("Machine")]
        [Cardinality(64, "ascii")]
        [Order(30)]
        public string Block
        {
            get { return _block; }
            set
            {
                _block = value;
                RaisePropertyChanged(nameof(Block));
            }
        }

        [Important(true)]
        [DisplayName("lblMachine")]
        [Description("lblMachine")]
        [Group("Machine")]
        [Cardinality(64, "ascii")]
        [Order(20)]
        public string Machine
        {
            get { return _machine; }
            set
            {
                _machine = value;
                RaisePropertyChanged(nameof(Machine));
            }
        }


        /// <summary>
        /// Read-only in the editor and never written by WriteToContainer; it comes from the current
        /// user or from the loaded container.
        /// </summary>
        [DisplayName("lblUser")]
        [Description("lblUser")]
        [ReadOnly(true)]
        [Group("Card")]
        [Order(50)]
        public string User
        {
            get { return _user; }
            set
            {
                _user = value;
                RaisePropertyChanged(nameof(User));
            }
        }

        [DisplayName("lblLastChange")]
        [Description("lblLastChange")]
        [ReadOnly(true)]
        [Group("Card")]
        [Order(60)]
        public string LastChange
        {
            get { return _lastChange; }
            set
            {
                _lastChange = value;
                RaisePropertyChanged(nameof(LastChange));
            }
        }

        [DisplayName("lblMachineStudioVersion")]
        [Description("lblMachineStudioVersion")]
        [ReadOnly(true)]
        [Group("Card")]
        [Order(70)]
        public string MachineStudioVersion
        {
            get { return _machineStudioVersion; }
            set
            {
                _machineStudioVersion = value;
                RaisePropertyChanged(nameof(MachineStudioVersion));
            }
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }


        /// <summary>
        /// The enum cast to its numeric count, for example THREE gives 3.
        /// </summary>
        public uint OperatingModesCount
        {
            get
            {
                return (uint)_operatingModesAmount;
            }
        }

        /// <summary>
        /// Used by the Visible conditions of the operating-mode properties by name; it mirrors
        /// OperatingModeAvailable.
        /// </summary>
        private bool ShowOperatingMode => _operatingModeAvailable;

        public bool OperatingModeAvailable
        {
            get
            {
                return _operatingModeAvailable;
            }
            set
            {
                // The value is ORed in, so once true it stays true; assigning false afterwards
                // leaves it true.
                _operatingModeAvailable |= value;
                RaisePropertyChanged(nameof(OperatingModeAvailable));
            }
        }

        /// <summary>
        /// True only when at least one mode is chosen and operating modes are available. The
        /// OperatingModesAmount setter raises its change notification.
        /// </summary>
        public bool OperatingModeEnabled => OperatingModesCount >= 1 && OperatingModeAvailable;

        /// <summary>
        /// The count selector is shown in the Machine group at Order 41, just after Plant (40) and
        /// before the mode names (42–45).
        /// </summary>
        [DisplayName("lblOperationModes")]
        [Description("lblOperationModes")]
        [Visible("!ShowOperatingMode")]
        [ReadOnly(false)]
        [Group("Machine")]
        [Order(41)]
        public OpModesCountEnum OperatingModesAmount
        {
            get
            {
                return _operatingModesAmount;
            }
            set
            {
                _operatingModesAmount = value;
                // Also raises notifications for the two properties derived from the count so
                // bindings on them refresh.
                RaisePropertyChanged(nameof(OperatingModesCount));
                RaisePropertyChanged(nameof(OperatingModeEnabled));
                RaisePropertyChanged(nameof(OperatingModesAmount));
            }
        }

        /// <summary>
        /// True when at least one mode is chosen and operating modes are available; ShowOpMode_2 to
        /// ShowOpMode_4 raise the threshold by one each.
        /// </summary>
        private bool ShowOpMode_1
        {
            get
            {
                return ((_operatingModesAmount > 0) && ShowOperatingMode);
            }
        }

        [DisplayName("lblOperationMode1Name_Default_")]
        [Description("lblOperationMode1Name_Default_")]
        [Visible("!ShowOpMode_1")]
        [ReadOnly(false)]
        [Group("Machine")]
        [Order(42)]
        [Cardinality(32, "ascii")]
        public string OperationModeName_1
        {
            get
            {
                return _operationModeName_1;
            }
            set
            {
                _operationModeName_1 = value;
                RaisePropertyChanged(nameof(OperationModeName_1));
            }
        }

        /// <summary>
        /// Example: with THREE and operating modes available, this and ShowOpMode_3 are true while
        /// ShowOpMode_4 is false.
        /// </summary>
        private bool ShowOpMode_2
        {
            get
            {
                return (_operatingModesAmount > (OpModesCountEnum.ONE) && ShowOperatingMode);
            }
        }

        [DisplayName("lblOperationMode2Name")]
        [Description("lblOperationMode2Name")]
        [Visible("!ShowOpMode_2")]
        [ReadOnly(false)]
        [Group("Machine")]
        [Order(43)]
        [Cardinality(32, "ascii")]
        public string OperationModeName_2
        {
            get
            {
                return _operationModeName_2;
            }
            set
            {
                _operationModeName_2 = value;
                RaisePropertyChanged(nameof(OperationModeName_2));
            }
        }

        private bool ShowOpMode_3
        {
            get
            {
                return (_operatingModesAmount > (OpModesCountEnum.TWO) && ShowOperatingMode);
            }
        }

        [DisplayName("lblOperationMode3Name")]
        [Description("lblOperationMode3Name")]
        [Visible("!ShowOpMode_3")]
        [ReadOnly(false)]
        [Group("Machine")]
        [Order(44)]
        [Cardinality(32, "ascii")]
        public string OperationModeName_3
        {
            get
            {
                return _operationModeName_3;
            }
            set
            {
                _operationModeName_3 = value;
                RaisePropertyChanged(nameof(OperationModeName_3));
            }
        }

        private bool ShowOpMode_4
        {
            get
            {
                return (_operatingModesAmount > (OpModesCountEnum.THREE) && ShowOperatingMode);
            }
        }


        [DisplayName("lblOperationMode4Name")]
        [Description("lblOperationMode4Name")]
        [Visible("!ShowOpMode_4")]
        [ReadOnly(false)]
        [Group("Machine")]
        [Order(45)]
        [Cardinality(32, "ascii")]
        public string OperationModeName_4
        {
            get
            {
                return _operationModeName_4;
            }
            set
            {
                _operationModeName_4 = value;
                RaisePropertyChanged(nameof(OperationModeName_4));
            }
        }

        #endregion
        #region Checks
        /// <summary>
        /// Cross-check for the first name: it reports a problem only when at least one mode is
        /// chosen and the name is null or empty. Returning null means no problem.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckOperationModeName1()
        {
            // The message falls back to "" if the resource is missing or not a string. The
            // PropertyInfos entry points the result at the offending property.
            if ((int)OperatingModesAmount >= 1 && string.IsNullOrEmpty(OperationModeName_1))
                return new CheckResult()
                {
                    PropertyInfos = { PropertyHelper.GetProperty(() => OperationModeName_1) },
                    Message = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblOperationModeNameCantBeEmpty"] as string ?? ""
                };
            return null;
        }
        [CrossCheckMethod]
        public CheckResult CheckOperationModeName2()
        {
            // Example: with TWO and an empty second name, a result pointing at OperationModeName_2
            // is returned; with ONE, an empty second name is ignored.
            if ((int)OperatingModesAmount >= 2 && string.IsNullOrEmpty(OperationModeName_2))
                return new CheckResult()
                {
                    PropertyInfos = { PropertyHelper.GetProperty(() => OperationModeName_2) },
                    Message = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblOperationModeNameCantBeEmpty"] as string ?? ""
                };
            return null;
        }
        [CrossCheckMethod]
        public CheckResult CheckOperationModeName3()
        {
            // Same rule for the third name, applied only when three or more modes are chosen.
            if ((int)OperatingModesAmount >= 3 && string.IsNullOrEmpty(OperationModeName_3))
                return new CheckResult()
                {
                    PropertyInfos = { PropertyHelper.GetProperty(() => OperationModeName_3) },
                    Message = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblOperationModeNameCantBeEmpty"] as string ?? ""
                };
            return null;
        }
        [CrossCheckMethod]
        public CheckResult CheckOperationModeName4()
        {
            // Same rule for the fourth name, applied only when all four modes are chosen.
            if ((int)OperatingModesAmount >= 4 && string.IsNullOrEmpty(OperationModeName_4))
                return new CheckResult()
                {
                    PropertyInfos = { PropertyHelper.GetProperty(() => OperationModeName_4) },
                    Message = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblOperationModeNameCantBeEmpty"] as string ?? ""
                };
            return null;
        }

        #endregion
    }
}
