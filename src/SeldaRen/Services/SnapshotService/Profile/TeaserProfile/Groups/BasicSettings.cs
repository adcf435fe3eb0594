/*
 * Holds the basic settings of a snapshot-service teaser profile, shows them through a value list
 * and a single config group, and converts them to and from a service configuration document. Two
 * chained subscriptions keep it in step with its surroundings. Setting Profile subscribes to the
 * profile's EditorDeviceContext and derives Service from it. Setting Service subscribes to its
 * StatusRoot, which adds or removes a licence notification on the group. ReadFromConfig loads
 * Enabled and Description and resets the change baseline; WriteToConfig stores them with fixed
 * capture and trigger values, then writes UI metadata that binds widget fields to device block
 * data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using DeviceUtilityConfigureModule.Helper;
using GenericUIModule.ViewModels;
using SeldaRen.Services.SnapshotService.Profile.Groups;
using log4net;
using CommonServiceLocator;
using Prism.Mvvm;
using System.Windows;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using WendyBaseInterface.Config;
using WendyProfilModule.Groups;
using static PelraVia.DefaultDataDescriptions.BlockDataSourceHelper;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using System.Linq;
using DravaRia.AtgCommunication;
using GenericUIModule.WidgetDescription;
using System.Linq.Expressions;
using WendyProfileModule.SwFunctions;


namespace SeldaRen.Services.SnapshotService.Profile.TeaserProfile.Groups
{
    /// <summary>
    /// Profile part for the basic group; the DisplayName, Group, Order and similar attributes on
    /// the properties describe them to the value list and the report, and RaisePropertyChanged from
    /// BindableBase notifies bindings.
    /// </summary>
    [I18NAttribute("SeldaRen")]
    public class BasicSettings : BindableBase, IProfilePart
        //for I18N support the class should be derived from BindableBase --> implements INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field of ValueListViewModel, also reachable from derived classes.
        /// </summary>
        protected IValueListViewModel _valueListViewModel;

        /// <summary>
        /// Field initializers have already run here, so CfgGroup, which is created lazily during
        /// the first CheckLevel sync, takes its display name from the default Description "Any
        /// channel grab".
        /// </summary>
        public BasicSettings()
        {
            // The view model is resolved through the service locator, so IValueListViewModel must
            // be registered before any BasicSettings is built.
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            // Enabled, Description, SampleFrequency and CaptureDuration carry Group
            // "BasisSettings", while Name, PreTime, PostTime and EventBla carry "TriggerSettings".
            ValueListViewModel.Groupfilter = "^BasisSettings";
            // PropertyChangedEventManager holds the handler weakly and only for CheckLevel
            // changes, so the view model does not keep this object alive.
            PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, nameof(ValueListViewModel.CheckLevel));
            // Called once by hand to copy the current CheckLevel into CfgGroup; the handler reads
            // neither sender nor e, so the null arguments are harmless.
            ValueListViewModel_PropertyChanged(null, null);
            // Runs last so the recorded originals are the initial values: Enabled true, the
            // default Description and Dummy false.
            InitChangeDetector();
        }

        public IValueListViewModel ValueListViewModel
        {
            get => _valueListViewModel;
            protected set => _valueListViewModel = value;
        }

        /// <summary>
        /// Mirrors the view model's CheckLevel onto the config group; touching CfgGroup creates it
        /// on first use.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CfgGroup.CheckLevel = ValueListViewModel.CheckLevel;
        }

        private AbstractConfigProfile _profile;

        /// <summary>
        /// Assigning a profile moves the EditorDeviceContext subscription from the old profile to
        /// the new one and resolves Service at once. A null value only drops the old subscription
        /// and leaves Service as it was.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get => _profile;
            set
            {
                if (_profile != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_profile, OnProfile_PropertyChanged, nameof(AbstractConfigProfile.EditorDeviceContext));
                }

                _profile = value;

                if (_profile != null)
                {
                    PropertyChangedEventManager.AddHandler(_profile, OnProfile_PropertyChanged, nameof(AbstractConfigProfile.EditorDeviceContext));
                    // Syncs Service immediately instead of waiting for the next
                    // EditorDeviceContext change.
                    OnProfile_PropertyChanged(null, null);
                }
            }
        }

        private void OnProfile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If the context is not a SnapshotServiceImpl, the cast yields null, so Service and
            // its StatusRoot subscription are cleared.
            Service = Profile?.EditorDeviceContext as SnapshotServiceImpl;
        }

        private SnapshotServiceImpl _service;
        /// <summary>
        /// Same pattern as Profile: unsubscribes from the previous service's StatusRoot, subscribes
        /// to the new one and evaluates the licence state right away.
        /// </summary>
        public SnapshotServiceImpl Service
        {
            get => this._service;
            set
            {
                if (_service != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_service, OnService_PropertyChanged,
                        nameof(SnapshotServiceImpl.StatusRoot));
                }

                this._service = value;

                if (_service != null)
                {
                    PropertyChangedEventManager.AddHandler(_service, OnService_PropertyChanged,
                        nameof(SnapshotServiceImpl.StatusRoot));

                    OnService_PropertyChanged(null, null);
                }
            }
        }
        /// <summary>
        /// Keeps the licence notification on CfgGroup in line with the service status. When
        /// StatusRoot is null or not a StatusNodeElement, the notification list is left untouched.
        /// </summary>
        private void OnService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (Service?.StatusRoot is StatusNodeElement statusRoot)
            {

                // The notification is kept only when the "Helper.HasValidLicense" node exists, is
                // a BoolStatusValueElement and is true. A missing node, a node of another type or
                // false all remove it.
                if (statusRoot["Helper.HasValidLicense"] is BoolStatusValueElement validLicenceItem &&
                    validLicenceItem.Value)
                {
                    // The Contains check keeps repeated status events from adding the notification
                    // twice.
                    if (!CfgGroup.NotificationItems.Contains(LicenceAvailableNotification))
                    {
                        CfgGroup.NotificationItems.Add(LicenceAvailableNotification);
                    }
                }
                else
                {
                    if (CfgGroup.NotificationItems.Contains(LicenceAvailableNotification))
                    {
                        CfgGroup.NotificationItems.Remove(LicenceAvailableNotification);
                    }
                }
            }
        }

        /// <summary>
        /// Created once and cached, so Add, Contains and Remove all work with the same instance.
        /// </summary>
        private ProfileConfigGroupNotification LicenceAvailableNotification
        {
            get
            {
                if (this._licenceAvailableNotification == null)
                {
                    _licenceAvailableNotification = new ProfileConfigGroupNotification("SeldaRen", "msgLicenceAvailable");
                }
                return this._licenceAvailableNotification;
            }
        }

        private ProfileConfigGroupNotification _licenceAvailableNotification;

        /// <summary>
        /// Typed view of Profile; it is null when no profile is set or the profile is of another
        /// type.
        /// </summary>
        public TeaserSnapshotProfile SnapshotServiceProfile => Profile as TeaserSnapshotProfile;
        private ChangeDetector<BasicSettings> ChangeDetector;

        /// <summary>
        /// SetHasChanges routes the detector's result into HasChanges, whose setter raises
        /// PropertyChanged for bindings.
        /// </summary>
        private void InitChangeDetector()
        {
            ChangeDetector = new ChangeDetector<BasicSettings>(this);
            ChangeDetector.SetHasChanges = x => HasChanges = x;

            // Only Enabled, Description and Dummy are registered with the detector; none of the
            // capture or trigger properties are added.
            ChangeDetector.Add(x => x.Enabled);
            ChangeDetector.Add(x => x.Description);

            // Dummy has no stored value; ReadFromConfig resets it to false before the originals
            // are taken.
            ChangeDetector.Add(x => x.Dummy);

            ChangeDetector.SetOriginals();
        }

        private bool _hasChanges;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool HasChanges
        {
            get => _hasChanges;
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        /// <summary>
        /// Handed to the config group as its report callback. It collects items for properties in
        /// the exact group "^BasisSettings$" with the fixed arguments 1 and 100, whatever hierachie
        /// is passed.
        /// </summary>
        private List<ReportItem> GetReportItemList(int hierachie)
        {
            List<ReportItem> reportItems = new List<ReportItem>();

            reportItems.AddRange(ReportItemCreator.GetReportItemList(this, "Basic", "^BasisSettings$", "BasicSettings", 1, 100));
            return reportItems;
        }

        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// Built on first read and cached, so every caller gets the same one-element sequence
        /// holding CfgGroup.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        private UserNamedProfileConfigGroup _cfgGroup;

        /// <summary>
        /// Lazily built on first access, at the latest during the constructor's CheckLevel sync.
        /// Notifications, display name and CheckLevel all act on this single instance.
        /// </summary>
        protected UserNamedProfileConfigGroup CfgGroup
        {
            get
            {
                if (this._cfgGroup == null)
                {
                    // The factory builds a BasicSettingsView with the received object as
                    // DataContext. The summary has an empty property list and is tagged as a basic
                    // group without channel in the output column, and GetReportItemList supplies
                    // the report content.
                    this._cfgGroup = new UserNamedProfileConfigGroup(x => new BasicSettingsView { DataContext = x }, this,
                        new WendyGroupSummary(new List<SimpleSummaryProp>()) { Channel = ChannelEnum.NoChannel, Type = GroupType.Basic, Column = OverviewColumn.Output },
                        GetReportItemList, null);
                    _cfgGroup.SetDisplayName(Description);
                    // Fixed position of this group in the UI ordering.
                    _cfgGroup.UiOrder = 1000;
                }
                return this._cfgGroup;
            }
        }

        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var groups = new List<ProfileConfigGroup>();
            groups.Add(CfgGroup);
            return groups;
        }

        /// <summary>
        /// Only Enabled and Description are read from "Config.Group.1.Basic". Missing keys fall
        /// back to true and "Any channel grab", the same values as the field defaults, and the
        /// other properties keep their current values.
        /// </summary>
        public void ReadFromConfig(AbstractServiceConfig config)
        {
            string groupPath = "Config.Group.1";

            Enabled = config.ConfigBson.GetElementValueOrFallback<bool>(groupPath + ".Basic.Enabled", true);
                Description = config.ConfigBson.GetElementValueOrFallback<string>(groupPath + ".Basic.Description", "Any channel grab");

                // Reset on every read because nothing in the config holds it.
                Dummy = false;

                // Taken after loading, so the loaded values become the baseline for later change
                // comparisons.
                ChangeDetector.SetOriginals();
            }

        /// <summary>
        /// Writes under the fixed group 1. Enabled and Description come from the properties, while
        /// capture duration, channel mode, Fmax and all of trigger 1 are constants;
        /// CaptureDuration, PreTime, PostTime, Name and EventBla are not read.
        /// </summary>
        public void WriteToConfig(AbstractServiceConfig config)
        {
            string groupPath = "Config.Group.1";

            config.ConfigBson.SetElement(groupPath + ".Basic.Enabled", Enabled);
            config.ConfigBson.SetElement(groupPath + ".Basic.Description", Description);

            //ondemand (manual capture)
            config.ConfigBson.SetElement(groupPath + ".Basic.CaptureDuration", 4000u);
            config.ConfigBson.SetElement(groupPath + ".Basic.UseAnyChannel", true);
            config.ConfigBson.SetElement(groupPath + ".Basic.Fmax", 3000);

            //trigger
            string triggerPath = groupPath + ".Trigger.1";

            config.ConfigBson.SetElement(triggerPath + ".TriggerType", "Event");
            config.ConfigBson.SetElement(triggerPath + ".Name", "Any danger alarm trigger");
            config.ConfigBson.SetElement(triggerPath + ".Enabled", true);

            // 3000u and 7000u equal the PreTime and PostTime defaults of 3 and 7 seconds times
            // 1000, as 4000u does for the CaptureDuration default of 4 seconds.
            config.ConfigBson.SetElement(triggerPath + ".PreTime", 3000u);
            config.ConfigBson.SetElement(triggerPath + ".PostTime", 7000u);

            //only for trigger type Event
            config.ConfigBson.SetElement($"{triggerPath}.Events.{1}.Rack",
                (byte)0);
            // The literal {1} in the interpolated string yields keys such as
            // "Config.Group.1.Trigger.1.Events.1.Slot", so a single event entry with index 1 is
            // written.
            config.ConfigBson.SetElement($"{triggerPath}.Events.{1}.Slot",
                (byte)1);
            config.ConfigBson.SetElement($"{triggerPath}.Events.{1}.EvtId",
                (byte)1);

            // UI metadata follows the service data; the service header goes under the "UI." prefix
            // with the config's last change date and author.
            WriteUIMetaData_New(config);
            WriteUIMetaDataCommands(config);
            ServiceMetadataHelper.WriteServiceHeader(config.ConfigBson, "lblSnapshotService", config.LastChangeDate, config.LastChangeBy, "UI.");
        }

        /// <summary>
        /// Adds the trigger command card: a tooltip label and an icon, then one sub-command for
        /// trigger 1 labelled with Description. Its data source points at the _Enabled field of
        /// SnapshotInfo in block (4, 0x0B, 0x0000), the same block the group widget reads.
        /// </summary>
        public void WriteUIMetaDataCommands(AbstractServiceConfig config)
        {
            { 
                var meta = config.ConfigBson; 

                meta.SetElement("UI.GUI.EnhancedCardCommmands.Trigger.Name.TT", "lblTriggerCollectionTask");
                meta.SetElement("UI.GUI.EnhancedCardCommmands.Trigger.Icon.C", "ico_triggerTask");

                // SubCmds
                string uiMetaDataPathPrefix = @"UI.GUI.EnhancedCardCommmands.Trigger.SubCmds";
                var dataSource = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(4, 0x0B, 0x0000), (SnapshotInfo x) => x._Enabled, 1, 1);
                SwFunctionsDescriptions.AddTrigger(meta, uiMetaDataPathPrefix, Description, 1, dataSource);

            }
        }

        /// <summary>
        /// Writes two widgets under "UI.GUI.Global". First comes the snapshot group with index 1,
        /// then the snapshot history list with index 3 and ten entry slots. Keys ending in ".C"
        /// receive plain values and keys ending in ".DS" receive block data sources.
        /// </summary>
        public void WriteUIMetaData_New(AbstractServiceConfig config)
        {
            var setBlockAddress = new BlockAddress(4, 0x0B, 0x0000);
            var addGroupToDevice = "UI.GUI.Global.SnapshotGroupNew1";

            {
                var meta = config.ConfigBson;

                // The widget caption and the Name value both come from Description, so they change
                // only when this method runs again.
                UIMetaDataSnapshotGroupWidgetPaths.SetUiWidget(meta, addGroupToDevice, 1, GuiWidgetOrder.SnapshotGroup, Description);
                meta.SetElement(addGroupToDevice + ".Name.C", Description);

                //channel count //readable
                var itemDS_NumberChannels = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotInfo x) => x._NumberChannels);

                //state //readable
                var itemDS_State = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotInfo x) => (byte) x._State);

                //capture progress //readable
                var itemDS_CaptureDone = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotInfo x) => x._CaptureDone);

                //collection progress //readable
                var itemDS_TransferDone = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotInfo x) => x._TransferDone);

                //last runtime //readable
                var itemDS_LastRuntime = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotInfo x) => x._LastRun,
                    len: 12);

                //last run result //readable
                var itemDS_LastRunResult = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotInfo x) => x._LastRunResult);

                // Active follows Enabled, while FMax and SampleFreq are fixed constants that do
                // not read SampleFrequency.
                meta.SetElement(addGroupToDevice + ".Active.C", Enabled);
                meta.SetElement(addGroupToDevice + ".FMax.C", 1172);
                meta.SetElement(addGroupToDevice + ".SampleFreq.C", 3000);
                meta.SetElement(addGroupToDevice + ".ChannelCnt.DS", itemDS_NumberChannels);
                meta.SetElement(addGroupToDevice + ".State.DS", itemDS_State);
                meta.SetElement(addGroupToDevice + ".CaptureProgress.DS", itemDS_CaptureDone);
                meta.SetElement(addGroupToDevice + ".CollectionProgress.DS", itemDS_TransferDone);
                meta.SetElement(addGroupToDevice + ".LastRuntime.DS", itemDS_LastRuntime);
                meta.SetElement(addGroupToDevice + ".LastRunResult.DS", itemDS_LastRunResult);
            }

            {
                // From here addGroupToDevice and, a few lines below, setBlockAddress are
                // reassigned. Any code added after this point works with the history paths and
                // block (4, 4, 0x0000), not the group ones.
                addGroupToDevice = "UI.GUI.Global.SnapshotHistory";

                var meta = config.ConfigBson;

                UiMetaDataSnapshotListWidgetPaths.SetUiWidget(meta, addGroupToDevice, 3, GuiWidgetOrder.History,
                    "lblSnapshotHistory");

                setBlockAddress = new BlockAddress(4, 4, 0x0000);
                var itemDS_TotalItems = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._TotalItems);
                var itemDS_UsedItems = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._UsedItems);
                // The local time zone id of the machine that writes the config is stored, so
                // writing on machines in different zones gives different metadata.
                meta.SetElement(addGroupToDevice + ".TimeZoneId.C", TimeZoneInfo.Local.Id);
                meta.SetElement(addGroupToDevice + ".TotalItems.DS", itemDS_TotalItems);
                meta.SetElement(addGroupToDevice + ".UsedItems.DS", itemDS_UsedItems);

                // Ten history slots, indices 0 to 9, are described. Each pass builds the entry's
                // data sources, including the seven time parts, and registers them under list
                // index i; Description and DirectoryPath get lengths 72 and 56.
                for (int i = 0; i < 10; i++)
                {
                    var itemDS_Description = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Description,
                        len: 72);
                    var itemDS_DirectoryPath = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._DirectoryPath,
                        len: 56);
                    var itemDS_Group = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Group);
                    var itemDS_ID = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._ID);
                    var itemDS_NumberChannels = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._NumberChannels);
                    var itemDS_NumberChannelsOK = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._NumberChannelsOK);
                    var itemDS_Result = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Result);
                    var itemDS_Time_Year = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Time._Year);
                    var itemDS_Time_Month = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Time._Month);
                    var itemDS_Time_Day = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Time._Day);
                    var itemDS_Time_Hour = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Time._Hour);
                    var itemDS_Time_Min = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Time._Min);
                    var itemDS_Time_Sec = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Time._Sec);
                    var itemDS_Time_MicroSec = BlockDataSourceHelper.CreateBlockDataSource(setBlockAddress, (SnapshotHistory x) => x._Items[i]._Time._MicroSec);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Description(meta, addGroupToDevice, i, itemDS_Description);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_DirectoryPath(meta, addGroupToDevice, i, itemDS_DirectoryPath);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Group(meta, addGroupToDevice, i, itemDS_Group);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_ID(meta, addGroupToDevice, i, itemDS_ID);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_NumberChannels(meta, addGroupToDevice, i, itemDS_NumberChannels);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_NumberChannelsOK(meta, addGroupToDevice, i, itemDS_NumberChannelsOK);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Result(meta, addGroupToDevice, i, itemDS_Result);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Time_Year(meta, addGroupToDevice, i, itemDS_Time_Year);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Time_Month(meta, addGroupToDevice, i, itemDS_Time_Month);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Time_Day(meta, addGroupToDevice, i, itemDS_Time_Day);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Time_Hour(meta, addGroupToDevice, i, itemDS_Time_Hour);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Time_Min(meta, addGroupToDevice, i, itemDS_Time_Min);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Time_Sec(meta, addGroupToDevice, i, itemDS_Time_Sec);
                    UiMetaDataSnapshotListWidgetPaths.SetItem_Time_MicroSec(meta, addGroupToDevice, i, itemDS_Time_MicroSec);
                }

            }
        }

        /// <summary>
        /// Written to the config, used as the group widget's Active value and tracked for changes.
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

        /// <summary>
        /// Carries a Cardinality of 30 ascii; the value is also the display name of CfgGroup and
        /// the caption of the UI widgets.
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
                // Each assignment updates the group's display name, which also creates CfgGroup if
                // it does not exist yet.
                CfgGroup.SetDisplayName(value);
            }
        }

        /// <summary>
        /// SampleFrequency, CaptureDuration and the four trigger properties below are marked
        /// Active("false"). ReadFromConfig never reads them and WriteToConfig never writes them,
        /// using constants instead.
        /// </summary>
        [DisplayName("lblFMax_SampleFreq")]
        [Description("lblFMax_SampleFreq")]
        [Group("BasisSettings")]
        [Unit("unit_hertz", "false")]
        [Active("false")]
        [Order(40)]
        public SnapshotFrequencies SampleFrequency
        {
            get => _sampleFrequency;
            set
            {
                _sampleFrequency = value;
                RaisePropertyChanged("SampleFrequency");
            }
        }

        [DisplayName("lblOnDemandDuration")]
        [Description("lblOnDemandDuration")]
        [Group("BasisSettings")]
        [Unit("unit_second", "false")]
        [DecimalPlaces("3")]
        [Active("false")]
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
        /// The defaults of Name and EventBla repeat the trigger name constant written by
        /// WriteToConfig.
        /// </summary>
        [DisplayName("lblName")]
        [Description("lblName")]
        [Group("TriggerSettings")]
        [Active("false")]
        [Order(20)]
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        [DisplayName("lblPreTime")]
        [Description("lblPreTime")]
        [Group("TriggerSettings")]
        [Unit("unit_second", "false")]
        [DecimalPlaces("3")]
        [Active("false")]
        [Order(30)]
        public double PreTime
        {
            get => _preTime;
            set
            {
                _preTime = value;
                RaisePropertyChanged("PreTime");
            }
        }

        [DisplayName("lblPostTime")]
        [Description("lblPostTime")]
        [Group("TriggerSettings")]
        [Unit("unit_second", "false")]
        [DecimalPlaces("3")]
        [Active("false")]
        [Order(40)]
        public double PostTime
        {
            get => _postTime;
            set
            {
                _postTime = value;
                RaisePropertyChanged("PostTime");
            }
        }

        [DisplayName("lblEventBla")]
        [Description("lblEventBla")]
        [Group("TriggerSettings")]
        [Active("false")]
        [Order(50)]
        public string EventBla
        {
            get => _eventBla;
            set
            {
                _eventBla = value;
                RaisePropertyChanged("EventBla");
            }
        }

        /// <summary>
        /// Has no attributes and is never written to the config; it only takes part in change
        /// detection.
        /// </summary>
        public bool Dummy
        {
            get => _dummy;
            set
            {
                _dummy = value;
                RaisePropertyChanged(nameof(Dummy));
            }
        }

        private bool _dummy;

        /// <summary>
        /// These defaults match the fallbacks in ReadFromConfig. Times 1000, the durations match
        /// the constants in WriteToConfig.
        /// </summary>
        private bool _enabled = true;
        private string _description = "Any channel grab";
        private SnapshotFrequencies _sampleFrequency = SnapshotFrequencies.F3k;
        private double _captureDuration = 4;
        private string _name = "Any danger alarm trigger"; //trigger name
        private double _preTime = 3;
        private double _postTime = 7;
        private string _eventBla = "Any danger alarm trigger"; //collection event bla
    }
}
