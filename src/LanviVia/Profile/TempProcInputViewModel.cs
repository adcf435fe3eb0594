/*
 * Holds the settings of one input of the temperature/process card, split into sub-channels A and
 * B, and moves them between the UI, the profile container and the status metadata. Setting
 * Inputtype or a sensor starts a chain: sensors are reselected through the filters, ranges reset
 * from the sensor, and UpdateScalarSources and UpdateRanges refresh what the two
 * TempProcInputSubCh objects expose. WriteToContainer and ReadFromContainer are the two entry
 * points; reading throws ProfileConstandException where a stored value differs from what a write
 * would produce, unless ProfileHelper.checkInactive() is true. A ChangeDetector compares the
 * tracked properties with the baseline taken after construction or after each read.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows.Input;

using Prism.Commands;
using Prism.Mvvm;

using log4net;

using CommonServiceLocator;
using BsonParser;

using DravaRia.AtgCommunication;

using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;

using CommonDeviceInterfaces.ComponentsDatabase;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonUIInterface.BusyIndicator;

using CommonUIInterfaces.I18n;
using CommonUIInterface.I18n;

using WendyBaseInterface.WendyProfile;

using WendyProfileModule;
using WendyProfileModule.Interfaces;

using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;

using GenericUIModule.WidgetDescription;

using WendyProfilModule.Groups;
using GalveTo.Profile;


namespace LanviVia.Profile
{
    /// <summary>
    /// The attribute names the LanviVia resource set, the same name this class passes to every
    /// GetResourceDictionary, GetDisplayName and GetLocalizedString call, so labels and
    /// descriptions resolve from one dictionary.
    /// </summary>
    [I18NAttribute("LanviVia")]
    public class TempProcInputViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Logger keyed by the declaring type; only the constructor writes to it, and only when
        /// debug logging is enabled, marking entry and exit.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Group name pattern handed to WendyDavConfigGroup; the properties below carry
        /// Group("Input"), the same name this pattern encloses.
        /// </summary>
        private const string INPUT_GROUP = "^Input$";
        /// <summary>
        /// Second pattern for the same group, passed next to INPUT_GROUP when the config group is
        /// built in InitConfigGroups.
        /// </summary>
        private const string INPUT_GROUP_CUSTOM = "^Input_O$";
        /// <summary>
        /// Key prefix for the process unit in BasisInfo; the write in WriteMetadataToContainer and
        /// the read in GetMeasureSettings both build the key from this constant and ChannelNo, so
        /// the two sides cannot drift apart.
        /// </summary>
        private const string PROCESS_UNIT = "PROCESS_UNIT";
        /// <summary>
        /// Written to every TC and RTD measurement block as Deltatemp and required back on load;
        /// unlike the burnout counter, RTD blocks get this value too.
        /// </summary>
        private const float DEFAULT_DELTA_TEMP = 25f;
        /// <summary>
        /// Written only to TC blocks as Burnoutcounter; GetMeasurementTCSettings rejects a TC block
        /// with any other value, while the RTD read never looks at a burnout counter.
        /// </summary>
        private const int DEFAULT_BURNOUT_COUNTER = 5;
        /// <summary>
        /// {0} is filled with ChannelNo, so input 3 stores its type under
        /// Config.TempProc.Input3.Type.C as the int value of InputType; GetSensorSettings reads it
        /// back with OFF as fallback.
        /// </summary>
        private const string SELECTED_PRESET_INPUTTYPE_NEW = "Config.TempProc.Input{0}.Type.C";
        /// <summary>
        /// Each sensor is stored twice, once by name and once by GUID; the name is written by
        /// SetSensorSettings but read back only when no GUID is found for that input.
        /// </summary>
        private const string SELECTED_SENSOR_A_NEW = "Config.TempProc.Input{0}.SensorA.Name.C";
        /// <summary>
        /// GUID key for sensor A, written as the sensor ID's string form; GetSelectedSensor parses
        /// it back with Guid.Parse.
        /// </summary>
        private const string SELECTED_SENSOR_A_GUID_NEW = "Config.TempProc.Input{0}.SensorA.GUID.C";
        private const string SELECTED_SENSOR_B_NEW = "Config.TempProc.Input{0}.SensorB.Name.C";
        private const string SELECTED_SENSOR_B_GUID_NEW = "Config.TempProc.Input{0}.SensorB.GUID.C";

        /// <summary>
        /// Resolved from the service locator when the instance is created; every label,
        /// translation, unit id and unit list in this class comes from it.
        /// </summary>
        private readonly CommonUIInterfaces.I18n.Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
        /// <summary>
        /// Used only by SelectSensorA and SelectSensorB to open the selection dialog; nothing else
        /// in the class reaches it.
        /// </summary>
        private readonly CommonDeviceInterfaces.ComponentsDatabase.IComponentSelectionService _componentSelectionService;
        /// <summary>
        /// Source of the default sensors, the filter-based sensor lists and the GUID or name
        /// lookups; the constructor, the Inputtype setter, SetSensorSettings and GetSelectedSensor
        /// all depend on it being present.
        /// </summary>
        private readonly CommonDeviceInterfaces.ComponentsDatabase.IDatabase _componentDatabase;
        /// <summary>
        /// Wraps the input type change and dialog-driven sensor changes, so the whole chain of
        /// setters they trigger runs inside one busy action.
        /// </summary>
        private readonly IBusyIndicator _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();

        /// <summary>
        /// Input number on the card; the switches in this class handle 1 to 4 explicitly, and any
        /// other number falls to the generic label key or to no case at all.
        /// </summary>
        public byte ChannelNo { get; private set; }
        /// <summary>
        /// Measurement channel numbers derived once in the constructor; the setters are private, so
        /// they stay tied to ChannelNo for the life of the instance.
        /// </summary>
        public byte MeasureChannelNoA { get; private set; }
        public byte MeasureChannelNoB { get; private set; }

        /// <summary>
        /// The sub-channel objects receive the input type, selected sensor, process start and end
        /// values, process unit, scalar sources and CJC links as the properties here change; their
        /// GUI and data paths also serve as prefixes when writing metadata.
        /// </summary>
        public TempProcInputSubCh SubChanA { get; private set; }
        public TempProcInputSubCh SubChanB { get; private set; }
        /// <summary>
        /// Backing fields of the filter properties; both getters overwrite them on every read, so a
        /// value stored here lasts only until the next get.
        /// </summary>
        private Func<TemperatureSensor, bool> _sensorFilterA;
        private Func<TemperatureSensor, bool> _sensorFilterB;

        /// <summary>
        /// Created last in the constructor; SetOriginals is called once it is built and again at
        /// the end of each ReadFromContainer, so HasChanges is measured against the latest load or
        /// the defaults.
        /// </summary>
        private ChangeDetector<TempProcInputViewModel> _changeDetector;

        #region values from scalar sources
        /// <summary>
        /// Scalar source for the process value of sub-channel B, read from the temp/proc status
        /// block of MeasureChannelNoB; UpdateScalarSources exposes it only for PROCESS inputs with
        /// a valid sensor B.
        /// </summary>
        private NumericScalarSource ProcessValue;

        /// <summary>
        /// Temperature scalar sources of the two measurement channels; UpdateScalarSources decides
        /// which of them each sub-channel exposes and which serve as CJC sources or targets.
        /// </summary>
        private NumericScalarSource TemperatureValueA;
        private NumericScalarSource TemperatureValueB;
        #endregion

        #region block adresses
        /// <summary>
        /// Metadata block 1 at index 0; holds the PointId entry of each input, keyed by PointId
        /// plus the input number.
        /// </summary>
        private BlockAddress _ba_basisInfo;
        /// <summary>
        /// Sensor block of this input at sub-index 0; sub-indices 1 and 2 below are the physical
        /// sources A and B that the measurement blocks name as their Datasource.
        /// </summary>
        private BlockAddress _ba_input;
        private BlockAddress _ba_inputA;
        private BlockAddress _ba_inputB;
        /// <summary>
        /// Temperature measurement blocks at sub-index 1 of the two measurement channels; these are
        /// the same addresses as the temperature scalar sources use below.
        /// </summary>
        private BlockAddress _ba_measurea;
        private BlockAddress _ba_measureb;
        private BlockAddress _ba_TemperatureValueA;
        private BlockAddress _ba_TemperatureValueB;
        /// <summary>
        /// Sub-index 6 of measurement channel B holds the process measurement block and is also the
        /// Source of the process scalar source, so both point at one block.
        /// </summary>
        private BlockAddress _ba_ProcessValueB;
        /// <summary>
        /// Status manager block 1; WriteStatusManagerToContainer fills the Internalstate entries of
        /// this input's two measurement channels there.
        /// </summary>
        private BlockAddress _ba_StatusManager;
        /// <summary>
        /// System status data block; every channel-OK, sensor and card-health data source in this
        /// class reads its _SystemStatus field through a bit mask.
        /// </summary>
        private BlockAddress _ba_SystemState;
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Backing field of HasChanges; written only through the private setter, which the change
        /// detector drives.
        /// </summary>
        private bool _hasChanges;
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value does not change, since
        /// the setter has no equality check.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }
        #endregion

        #region ProfileConfigGroup
        /// <summary>
        /// Filled lazily by ConfigGroups and then holds a single group for this input.
        /// </summary>
        private List<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// The group receives this view model, both group patterns, the label key, the Input
        /// overview column, the input number and ConfigParaSelectCmd, so the command must exist
        /// before the group is built; the constructor creates it before ConfigGroups can be read.
        /// </summary>
        protected void InitConfigGroups()
        {
            _configGroups = new List<ProfileConfigGroup>();
            // ChannelNo is cast straight to ChannelEnum, so input n maps to the enum member whose
            // value is n.
            var myGroup = new WendyDavConfigGroup(this, INPUT_GROUP, INPUT_GROUP_CUSTOM, "LanviVia",
                DisplayNameStringId_Key, OverviewColumn.Input, (CommonDeviceInterface.Profile.ChannelEnum)ChannelNo,
                GroupType.SensorInput, ConfigParaSelectCmd);
            _configGroups.Add(myGroup);
        }

        /// <summary>
        /// Label key of the config group; it follows ChannelNo, which never changes after
        /// construction, so the key is fixed per instance.
        /// </summary>
        public string DisplayNameStringId_Key
        {
            get
            {
                // Inputs 1 to 4 get their own label key. Any other number uses the generic key.
                switch (ChannelNo)
                {
                    case 1:
                        return "lblSensorInput1";
                    case 2:
                        return "lblSensorInput2";
                    case 3:
                        return "lblSensorInput3";
                    case 4:
                        return "lblSensorInput4";
                    // Example: ChannelNo 5 or 0 returns lblSensorInput without a number.
                    default: return "lblSensorInput";
                }
            }
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The group is built on first access, after the constructor has set ChannelNo.
                if (_configGroups == null)
                {
                    InitConfigGroups();
                }
                return _configGroups;
            }
        }
        #endregion

        #region property PointId
        /// <summary>
        /// Backing field of the point id text; null until ResetPropertyDefaults or a load sets it,
        /// and a load without a stored entry sets it to an empty string.
        /// </summary>
        private string _pointId;
        [Important(true)]
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Input")]
        [Order(5)]
        public string PointId
        {
            get { return _pointId; }
            // No equality check: every assignment raises PropertyChanged, including the one made
            // during each load.
            set
            {
                _pointId = value;
                RaisePropertyChanged("PointId");
            }
        }
        #endregion

        #region command
        protected void InitCommands()
        {
            // The sensor selection buttons are disabled while the input is OFF.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, (x) => Inputtype != InputType.OFF);
        }
        #endregion
        /// <summary>
        /// Builds the full state of one input. The service locator must be ready, because the i18n
        /// manager, busy indicator and component services are all resolved from it while the
        /// instance is created.
        /// </summary>
        public TempProcInputViewModel(byte _channelNo)
        {
            if (Log.IsDebugEnabled) { Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name); }

            ChannelNo = _channelNo;
            // Each input owns two consecutive measurement channels. Input 1 uses 1 and 2, input 2
            // uses 3 and 4, up to input 4 with 7 and 8. Every status bit, mask and block index
            // below depends on this pairing.
            MeasureChannelNoA = (byte)((ChannelNo * 2) - 1); //1 3 5 7 
            MeasureChannelNoB = (byte)(ChannelNo * 2);       //2 4 6 8 
            // Sub-channel A gets an empty CJC source list at once, while B's list is filled in
            // InitScalarSources; UpdateScalarSources calls Any on B's list, so it must be non-null
            // before the first sensor or type change.
            SubChanA = new TempProcInputSubCh(ChannelNo, 'A');
            SubChanA.CJCSources = new List<NumericScalarSource>();
            SubChanB = new TempProcInputSubCh(ChannelNo, 'B');            

            try
            {
                // If either lookup fails, the exception is swallowed and the fields stay null. Any
                // later use of the selection dialog or the component database then depends on
                // that.
                _componentSelectionService = ServiceLocator.Current.GetInstance<IComponentSelectionService>();
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch (Exception)
            {
                //do nothing
            }

            InitCommands();

            // The scalar sources take their Source from the block addresses, so the addresses must
            // exist first.
            InitBlockAddress();
            InitScalarSources();

            // The defaults read _componentDatabase, so this call must come after the service
            // lookup. It must also come before InitChangeDetector, so the originals capture the
            // defaults and not zeros.
            ResetPropertyDefaults();

            // Runs after the defaults, so the originals it captures are the default sensors,
            // ranges and unit rather than zeros.
            InitChangeDetector();

            if (Log.IsDebugEnabled) { Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        private void InitChangeDetector()
        {
            // The detector is handed this instance; the property selectors registered below decide
            // which values it compares with the originals.
            _changeDetector = new ChangeDetector<TempProcInputViewModel>(this);

            // The detector reports through this delegate, so HasChanges changes only when the
            // detector says so.
            _changeDetector.SetHasChanges = (x) => { HasChanges = x; };

            // Only the properties registered here take part in change tracking. A new persisted
            // setting must be added here as well, or editing it will not mark the profile as
            // changed.
            _changeDetector.Add(x => x.PointId);
            _changeDetector.Add(x => x.Inputtype);
            _changeDetector.Add(x => x.SelectedSensorA);
            _changeDetector.Add(x => x.MinrangeA);
            _changeDetector.Add(x => x.MaxrangeA);
            _changeDetector.Add(x => x.TempoffsetA);
            _changeDetector.Add(x => x.SelectedSensorB);
            _changeDetector.Add(x => x.MinrangeB);
            _changeDetector.Add(x => x.MaxrangeB);
            _changeDetector.Add(x => x.TempoffsetB);
            _changeDetector.Add(x => x.ZeroPoint);
            _changeDetector.Add(x => x.GainFactor);
            _changeDetector.Add(x => x.StartProcessValue);
            _changeDetector.Add(x => x.EndProcessValue);
            _changeDetector.Add(x => x.ProcessUnit);

            // The defaults set in the constructor become the baseline. Any property listed above
            // that differs from them later raises HasChanges.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Builds every device address of this input from ChannelNo and the measurement channel
        /// pair; for input 2 the sensor block has index 2 and the measurement blocks sit on
        /// channels 3 and 4.
        /// </summary>
        private void InitBlockAddress()
        {
            // Metadata component, block 1, sub-index 0; the same block holds the PointId entries
            // of all inputs, each under its own key.
            _ba_basisInfo = new BlockAddress(BlockAddress.COMPONENT_METADATA, 1, 0);

            // Input component index is the input number itself, not the measurement channel
            // number; only the sub-index separates the block (0) from its sources A (1) and B (2).
            _ba_input = new BlockAddress(BlockAddress.COMPONENT_INPUT, ChannelNo, 0);
            _ba_inputA = new BlockAddress(BlockAddress.COMPONENT_INPUT, ChannelNo, 1);
            _ba_inputB = new BlockAddress(BlockAddress.COMPONENT_INPUT, ChannelNo, 2);

            // Measurement addresses use the measurement channel number, so A and B of one input
            // sit on two different indices rather than two sub-indices.
            _ba_measurea = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoA, 1);
            _ba_measureb = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoB, 1);

            // These equal _ba_measurea and _ba_measureb; the scalar sources keep their own copies
            // under these names.
            _ba_TemperatureValueA = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoA, 1);
            _ba_TemperatureValueB = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoB, 1);
            // Only B has a process address; process inputs are measured on sub-channel B alone.
            _ba_ProcessValueB = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoB, 6);

            // Status manager block 1 at sub-index 0, shared by all inputs of the card.
            _ba_StatusManager = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 0);

            // The status manager sub-index is the measurement channel for OK and the channel plus
            // 16 for not OK; input 2 A, for example, uses 3 and 19. The delayed sources reuse the
            // same two indices.
            SubChanA.MeasurementOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)MeasureChannelNoA);
            SubChanA.MeasurementNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(MeasureChannelNoA + 16));
            SubChanA.MeasurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)MeasureChannelNoA);
            SubChanA.MeasurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(MeasureChannelNoA + 16));

            // Example: input 2 B uses sub-index 4 for OK and 20 for not OK.
            SubChanB.MeasurementOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)MeasureChannelNoB);
            SubChanB.MeasurementNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(MeasureChannelNoB + 16));
            SubChanB.MeasurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)MeasureChannelNoB);
            SubChanB.MeasurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(MeasureChannelNoB + 16));
            // System status data block 1, sub-index 0; the mask-based data sources in
            // WriteMetadataToContainer and WriteStatusManagerToContainer all read from it.
            _ba_SystemState = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
        }

        /// <summary>
        /// Scalar source ids are unique per input, at three per input: 1 + (ChannelNo-1)*3 for A,
        /// +1 for B and +2 for process. Input 2, for example, uses ids 4, 5 and 6.
        /// </summary>
        private void InitScalarSources()
        {
            // id 1 = temperature value
            TemperatureValueA = new NumericScalarSource("TemperatureValueA", "LanviVia", "lblTemperatureValue")
            {
                Source = _ba_TemperatureValueA,
                RangeMin = 0,
                RangeMax = float.MaxValue,
                UnitId = "unit_degree_celsius",
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoA, 0), blk => blk._TemperatureValue),
                Id = (ushort)(1 + ((ChannelNo - 1) * 3))
            };

            // id 2 = temperature value
            TemperatureValueB = new NumericScalarSource("TemperatureValueB", "LanviVia", "lblTemperatureValue")
            {
                Source = _ba_TemperatureValueB,
                RangeMin = 0,
                RangeMax = float.MaxValue,
                UnitId = "unit_degree_celsius",
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoB, 0), blk => blk._TemperatureValue),
                Id = (ushort)(2 + ((ChannelNo - 1) * 3))
            };

            // id 3 = process value
            ProcessValue = new NumericScalarSource("ProcessValue", "LanviVia", "lblProcess")
            {
                Source = _ba_ProcessValueB,
                RangeMin = 0,
                RangeMax = float.MaxValue,
                UnitId = "unit_none",
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoB, 0), blk => blk._ProcessValue),
                Id = (ushort)(3 + ((ChannelNo - 1) * 3))
            };
            // Sub-channel B starts with its own temperature as its CJC source. UpdateScalarSources
            // replaces this according to the input type.
            SubChanB.CJCSources = new List<NumericScalarSource>() { TemperatureValueB };
        }

        /// <summary>
        /// Recomputes which scalar sources and CJC links each sub-channel exposes for the current
        /// input type and sensors. Only valid sensors contribute.
        /// </summary>
        private void UpdateScalarSources()
        {
            // scrA and scrB collect the scalar sources each sub-channel exposes, cjcB the CJC
            // sources of B, and cjcResult the CJC targets, which both sub-channels receive as the
            // same list.
            var scrA = new List<AbstractScalarSource>();
            var scrB = new List<AbstractScalarSource>();
            // Only sub-channel B ever provides a CJC source here; sub-channel A's CJC sources are
            // not touched by this method.
            var cjcB = new List<NumericScalarSource>();
            var cjcResult = new List<NumericScalarSource>();
            // OFF leaves all four lists empty, so the checks after the switch clear any sources
            // and CJC links the sub-channels still hold from an earlier type.
            switch (Inputtype)
            {
                // With two thermocouples, both temperatures become CJC targets. Sub-channel B
                // provides no CJC source in this case.
                case InputType.TC_TC:
                    // A sensor that is null or Off contributes nothing, and the sub-channel's
                    // display name then keeps whatever text it held before.
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        scrA.Add(TemperatureValueA);
                        cjcResult.Add(TemperatureValueA);
                        // lblTempProcCh is formatted with the input number and the letter, for
                        // example "2 A" for input 2.
                        SubChanA.DisplayName = string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblTempProcCh"] as string, ChannelNo +" A");
                    }
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        scrB.Add(TemperatureValueB);
                        cjcResult.Add(TemperatureValueB);
                        SubChanB.DisplayName = string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblTempProcCh"] as string, ChannelNo +" B");
                    }
                    // The display name ids switch to the A/B-specific labels for both two-sensor
                    // types; the RTD and PROCESS cases do not set these ids.
                    TemperatureValueA.DisplayNameStringId = "lblTemperatureValueA";
                    TemperatureValueB.DisplayNameStringId = "lblTemperatureValueB";
                    break;
                // In TC_RTD, B's temperature serves as the CJC source. Both A's and B's
                // temperature lists are targets.
                case InputType.TC_RTD:
                    // As in TC_TC, a valid thermocouple on A is exposed and becomes a CJC target;
                    // only B's handling differs in this case.
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        scrA.Add(TemperatureValueA);
                        cjcResult.Add(TemperatureValueA);
                        SubChanA.DisplayName = string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblTempProcCh"] as string, ChannelNo +" A");
                    }
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        scrB.Add(TemperatureValueB);
                        // B's temperature goes to cjcB rather than cjcResult, so in TC_RTD it is a
                        // CJC source while A alone is the target.
                        cjcB.Add(TemperatureValueB);
                        SubChanB.DisplayName = string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblTempProcCh"] as string, ChannelNo +" B");
                    }
                    TemperatureValueA.DisplayNameStringId = "lblTemperatureValueA";
                    TemperatureValueB.DisplayNameStringId = "lblTemperatureValueB";
                    break;
                // Only B is examined; whatever sensor A holds, it contributes nothing for RTD.
                case InputType.RTD:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        scrB.Add(TemperatureValueB);
                        cjcB.Add(TemperatureValueB);
                        // Single-sensor types name the sub-channel by input number only, without
                        // an A/B suffix.
                        SubChanB.DisplayName = string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblTempProcCh"] as string, ChannelNo);
                    }
                    break;
                // A process input exposes the process value instead of B's temperature and adds no
                // CJC source or target, so any CJC links left from an earlier type are cleared
                // below.
                case InputType.PROCESS:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        // The process source is added only while B holds a valid sensor, so a
                        // process input with an Off sensor exposes no source at all.
                        scrB.Add(ProcessValue);
                        SubChanB.DisplayName = string.Format(i18nManager.GetResourceDictionary("LanviVia")["lblTempProcCh"] as string, ChannelNo);
                    }
                    break;
                case InputType.OFF:
                    break;
            }
            // The lists are replaced only when something is or was present and the content
            // differs. Unchanged or still-empty lists are left alone, so the sub-channels see no
            // needless updates.
            if (scrA.Any() || SubChanA.ScalarSources.Any())
            {
                // SequenceEqual compares element by element in order, so the same sources in
                // another order still count as a change and replace the list.
                if (!SubChanA.ScalarSources.SequenceEqual(scrA))
                {
                    SubChanA.ScalarSources = scrA;
                }
            }
            if (cjcResult.Any() || SubChanA.CJCTargets.Any())
            {
                // Unlike the scalar sources, CJC targets are assigned without an equality check
                // whenever either list is non-empty.
                SubChanA.CJCTargets = cjcResult;
            }
            if (scrB.Any() || SubChanB.ScalarSources.Any())
            {
                // Same rule for B: a list that was and stays empty is never reassigned.
                if (!SubChanB.ScalarSources.SequenceEqual(scrB))
                {
                    SubChanB.ScalarSources = scrB;
                }
            }
            // B's CJC sources are replaced whenever either list is non-empty. In TC_TC this clears
            // them, because cjcB stays empty there.
            if (cjcB.Any() || SubChanB.CJCSources.Any())
            {
                SubChanB.CJCSources = cjcB;
            }
            if (cjcResult.Any() || SubChanB.CJCTargets.Any())
            {
                SubChanB.CJCTargets = cjcResult;
            }
        }

        /// <summary>
        /// Sets the baseline values of a new instance; called once from the constructor before the
        /// change detector takes its originals.
        /// </summary>
        private void ResetPropertyDefaults()
        {
            // Assigning Inputtype to its current value does nothing. On a new instance the field
            // starts at the enum's default, so this runs the setter only if TC_TC differs from
            // that default.
            Inputtype = InputType.TC_TC;

            // The database must provide a default temperature sensor. Its ranges seed both
            // sub-channels and the process start and end.
            SelectedSensorA = _componentDatabase.DefaultComponent.DefaultTemperatureSensor;
            // The ranges are set explicitly even though the sensor setter copies them for a valid
            // sensor, because the setter does nothing when the same sensor was already selected by
            // the Inputtype setter, and copies nothing for an Off sensor.
            MinrangeA = SelectedSensorA.MinRange;
            MaxrangeA = SelectedSensorA.MaxRange;
            TempoffsetA = 0;

            // B gets the same default sensor as A, so with TC_TC both sub-channels start from one
            // sensor and one range.
            SelectedSensorB = _componentDatabase.DefaultComponent.DefaultTemperatureSensor;
            MinrangeB = SelectedSensorB.MinRange;
            MaxrangeB = SelectedSensorB.MaxRange;

            // Start and end process values also default to B's sensor range, the same values
            // UpdatePropertyDefaults uses when sensor B changes.
            StartProcessValue = SelectedSensorB.MinRange;
            EndProcessValue = SelectedSensorB.MaxRange;
            // First throws if no unit with key unit_none exists.
            ProcessUnit = TheUnits.First(u => u.UnitKey == "unit_none");
            // Offsets start at zero for both sub-channels; the validator accepts -200 to 300.
            TempoffsetB = 0;
            ZeroPoint = 0;
            // 1 lies inside the GainFactor validator range of 0.9 to 1.1; ZeroPoint starts at 0
            // inside its own range.
            GainFactor = 1;
        }

        /// <summary>
        /// A newly chosen valid sensor resets that sub-channel's range to the sensor's limits, and
        /// for B also the process start and end. Choosing an Off sensor keeps the previous values.
        /// </summary>
        private void UpdatePropertyDefaults(TemperatureSensor sensor, char SelectedSubCh)
        {
            // A null or Off sensor returns here at once, so the current ranges and process values
            // stay as they were.
            if (CheckSensorValid(sensor))
            {
                // The setters pass their freshly stored field, so the equality test holds for
                // those calls and the char alone decides which side is reset.
                if(sensor == SelectedSensorA && SelectedSubCh == 'A')
                {
                    MinrangeA = SelectedSensorA.MinRange;
                    MaxrangeA = SelectedSensorA.MaxRange;
                }
                if(sensor == SelectedSensorB && SelectedSubCh == 'B')
                {
                    MinrangeB = SelectedSensorB.MinRange;
                    MaxrangeB = SelectedSensorB.MaxRange;
                    StartProcessValue = SelectedSensorB.MinRange;
                    EndProcessValue = SelectedSensorB.MaxRange;
                }
            }
        }

        /// <summary>
        /// Copies the edited ranges into the scalar sources used by trends and CJC. A null process
        /// unit falls back to unit_none.
        /// </summary>
        private void UpdateRanges()
        {
            // Called from every range, sensor and unit setter, so the scalar sources used by
            // trends and CJC follow each edit at once.
            TemperatureValueA.RangeMin = MinrangeA;
            TemperatureValueA.RangeMax = MaxrangeA;
            TemperatureValueB.RangeMin = MinrangeB;
            TemperatureValueB.RangeMax = MaxrangeB;
            // The process source's range is the process start and end, not B's analyse range; the
            // two are tied only through the linearisation table written later.
            ProcessValue.RangeMin = StartProcessValue;
            ProcessValue.RangeMax = EndProcessValue;
            // The unit id follows the selected process unit, with unit_none standing in when none
            // is selected.
            ProcessValue.UnitId = ProcessUnit == null ? "unit_none" : ProcessUnit.UnitKey;
        }

        /// <summary>
        /// The getter rebuilds the filter from the current input type every time. A value set
        /// through the setter is replaced on the next read.
        /// </summary>
        public Func<TemperatureSensor, bool> SensorFilterA
        {
            // Computes the filter for sensor A from the current input type; the dialog, the
            // Inputtype setter and SetSensorSettings all use this getter.
            get
            {
                switch (Inputtype)
                {
                    case InputType.TC_TC:
                        // TC_TC and TC_RTD let A choose only thermocouples or Off. OFF leaves only
                        // the Off sensor, and an unknown type matches nothing.
                        _sensorFilterA = (x) => (x is ThermocoupleSensor) || (x is TemperatureSensorOff);
                        break;
                    case InputType.TC_RTD:
                        _sensorFilterA = (x) => (x is ThermocoupleSensor) || (x is TemperatureSensorOff);
                        break;
                    case InputType.RTD:
                        // RTD and PROCESS return null for A, since A carries no sensor then; the
                        // Inputtype setter and SetSensorSettings still pass this null filter on to
                        // the component database.
                        _sensorFilterA = null;
                        break;
                    case InputType.PROCESS:
                        _sensorFilterA = null;
                        break;
                    case InputType.OFF:
                        _sensorFilterA = (x) => (x is TemperatureSensorOff);
                        break;
                    default:
                        _sensorFilterA = (x) => (false);
                        break;
                }
                // The freshly built delegate is also stored in the backing field before being
                // returned.
                return _sensorFilterA;
            }
            // The setter stores a value and raises the change, but the next get rebuilds the
            // filter from Inputtype, so an assigned filter is not kept.
            set 
            { 
                _sensorFilterA = value; 
                RaisePropertyChanged("SensorFilterA"); 
            }
        }

        public Func<TemperatureSensor, bool> SensorFilterB
        {
            // Same pattern as SensorFilterA, but B has a filter for every type, since B is used by
            // all of them except OFF.
            get
            {
                switch (Inputtype)
                {
                    case InputType.TC_TC:
                        // With two thermocouples, B accepts exactly the same kinds as A.
                        _sensorFilterB = (x) => (x is ThermocoupleSensor) || (x is TemperatureSensorOff);
                        break;
                    case InputType.TC_RTD:
                        // && binds tighter than ||, so this matches RTDs with Mode 2, or the Off
                        // sensor.
                        _sensorFilterB = (x) => (x is RTDSensor) && ((x as RTDSensor).Mode == 2) || (x is TemperatureSensorOff);
                        break;
                    case InputType.RTD:
                        // RTD accepts any RTD mode; only TC_RTD restricts B to mode 2.
                        _sensorFilterB = (x) => (x is RTDSensor) || (x is TemperatureSensorOff);
                        break;
                    case InputType.PROCESS:
                        // Process inputs pick from process input components, with the Off sensor
                        // as the only other choice.
                        _sensorFilterB = (x) => (x is ProcessInput) || (x is TemperatureSensorOff);
                        break;
                    case InputType.OFF:
                        // OFF leaves only the Off sensor, so the Inputtype setter selects it for
                        // both sub-channels.
                        _sensorFilterB = (x) => (x is TemperatureSensorOff);
                        break;
                    default:
                        _sensorFilterB = (x) => (false);
                        break;
                }
                // Returns the delegate just built; a caller that keeps it holds the filter of the
                // type current at that moment.
                return _sensorFilterB;
            }
            set 
            { 
                _sensorFilterB = value; 
                RaisePropertyChanged("SensorFilterB"); 
            }
        }

        #region property inputtype
        /// <summary>
        /// Backing field of Inputtype; starts at the enum's default value until
        /// ResetPropertyDefaults or a load sets it.
        /// </summary>
        private InputType _Inputtype;
        [DisplayName("lblInputtype")]
        [Active("true")]
        [Important(true)]
        [RangeValidator(Min = "0", Max = "3")]
        [Order(10)]
        [Group("Input")]
        [Description("lblSelectionoftempsensor")]
        public InputType Inputtype
        {
            get { return _Inputtype; }
            set
            {
                // Equal assignments are ignored, so loading the same type keeps the current
                // sensors, which GetSensorSettings then overwrites from the stored GUIDs.
                if (_Inputtype != value)
                {
                    // The type change, sensor reselection and CJC rebuild all run as one busy
                    // action.
                    _busyIndicator.DoBusyAction(() =>
                    {
                        _Inputtype = value;
                        // The sub-channels use GalveTo's InputType; the cast maps the value by its
                        // number.
                        SubChanA.Inputtype = (GalveTo.Profile.InputType)value;
                        SubChanB.Inputtype = (GalveTo.Profile.InputType)value;
                        // The notifications for the type and both filters go out before the
                        // sensors are reselected, so bound views see the new filters first.
                        RaisePropertyChanged("Inputtype");
                        RaisePropertyChanged("SensorFilterA");
                        RaisePropertyChanged("SensorFilterB");
                        // The filter notifications are raised first, then the first matching
                        // component is selected. If no component matches, FirstOrDefault gives
                        // null, and the code paths here treat a null sensor as invalid.
                        SelectedSensorA = _componentDatabase.GetComponent(SensorFilterA).FirstOrDefault();
                        // Each sensor assignment runs its own setter, which resets ranges and
                        // rebuilds the sources, before the final UpdateScalarSources call below.
                        SelectedSensorB = _componentDatabase.GetComponent(SensorFilterB).FirstOrDefault();

                        //Update ScalarSources and CJC-Connection of both channels for CJC Status
                        UpdateScalarSources();
                    });
                }
            }
        }
        #endregion

        #region command property ConfigParaSelectCmd
        /// <summary>
        /// Backing field of the command that opens the sensor dialogs; created in InitCommands.
        /// </summary>
        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get { return _configParaSelectCmd; }
            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }

        /// <summary>
        /// Dispatches on the ActionHook keys declared on SensorA and SensorB; any other key does
        /// nothing.
        /// </summary>
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            if (actionHookEvent.ActionKey == "sensorBtnA")
            {
                SelectSensorA();
            }

            // Two separate ifs rather than else-if; the keys differ, so at most one dialog opens
            // per call.
            if (actionHookEvent.ActionKey == "sensorBtnB")
            {
                SelectSensorB();
            }
        }

        /// <summary>
        /// The dialog receives the current sensor and the filter for the current type; a selection
        /// runs through the SelectedSensorA setter and its whole chain.
        /// </summary>
        public void SelectSensorA()
        {
            // A null result, meaning the dialog was cancelled, leaves the current sensor
            // unchanged.
            var tempsensor = _componentSelectionService.ShowSelectionDialog(SelectedSensorA, SensorFilterA);

            if (tempsensor != null)
            {
                _busyIndicator.DoBusyAction(() =>
                {
                    // Running inside DoBusyAction covers the setter's range reset, source rebuild
                    // and range copy as one action.
                    SelectedSensorA = tempsensor;
                });
            }
        }

        /// <summary>
        /// Same flow as SelectSensorA, using sensor B and its filter.
        /// </summary>
        public void SelectSensorB()
        {
            var tempsensor = _componentSelectionService.ShowSelectionDialog(SelectedSensorB, SensorFilterB);

            if (tempsensor != null)
            {
                _busyIndicator.DoBusyAction(() =>
                {
                    SelectedSensorB = tempsensor;
                });
            }
        }
        #endregion

        #region property SensorA

        /// <summary>
        /// Read-only text of sensor A's name with a button bound to the sensorBtnA action key,
        /// which ExecuteconfigParaSelect turns into the selection dialog.
        /// </summary>
        [DisplayName("lblSensorA")]
        [ReadOnly(true)]
        [Group("Input")]
        [Visible("!ChannelAActive")]
        [ActionHook("sensorBtnA", "...", "")]
        [Order(20)]
        public string SensorA
        {
            get
            {
                // A null sensor shows as an empty name instead of throwing.
                if (_selectedSensorA == null)
                    return "";
                return _selectedSensorA.NameNew;
            }
        }

        /// <summary>
        /// Backing field of SelectedSensorA; compared by reference in the setter.
        /// </summary>
        private TemperatureSensor _selectedSensorA;
        public TemperatureSensor SelectedSensorA
        {
            get { return _selectedSensorA; }
            set
            {
                // Only a real change of sensor resets the ranges and rebuilds the sources.
                // Reassigning the same sensor keeps the edited ranges.
                if (_selectedSensorA != value)
                {
                    _selectedSensorA = value;
                    // The sub-channel receives the sensor before the notifications, so listeners
                    // reading it there already see the new one.
                    SubChanA.SelectedSensor = value;
                    RaisePropertyChanged("SelectedSensorA");
                    RaisePropertyChanged("SensorA");
                    // Defaults run before the sources are rebuilt, and UpdateRanges afterwards
                    // copies the new limits into the scalar sources.
                    UpdatePropertyDefaults(_selectedSensorA, 'A');
                    UpdateScalarSources();
                    UpdateRanges();
                }
            }
        }
        #endregion

        #region property MinrangeA
        /// <summary>
        /// Lower analyse range of sub-channel A; written as Startvaluemeasuringrange of A's TC
        /// block and checked against MaxrangeA by CheckAnalyseRangeA.
        /// </summary>
        private float _MinRangeA;
        [Active("!PropsAActive")]
        [Visible("!ChannelAActive")]
        [DisplayName("lblMinanalyserangeA")]
        [RangeValidator(Min = "!GetLowerMinAnalyseRangeA", Max = "!GetUpperMinAnalyseRangeA")]
        [Unit("!GetAnalyseRangeUnit_A", "false")]
        [Group("Input")]
        [Order(30)]
        [Description("lblMinanalyserangedescA")]
        public float MinrangeA
        {
            get { return _MinRangeA; }
            set
            {
                // No equality check: every assignment, including those from loads and sensor
                // changes, pushes the value to SubChanA and refreshes the scalar sources.
                _MinRangeA = value;
                // The A range also sets the sub-channel's start and end process values.
                SubChanA.StartProcessValue = value;
                RaisePropertyChanged("MinrangeA");
                UpdateRanges();
            }
        }
        #endregion

        #region property MaxrangeA
        /// <summary>
        /// Upper analyse range of sub-channel A; written as Endvaluemeasuringrange of A's TC block.
        /// </summary>
        private float _MaxRangeA;
        [Active("!PropsAActive")]
        [Visible("!ChannelAActive")]
        [DisplayName("lblMaxanalyserangeA")]
        [RangeValidator(Min = "!GetLowerMaxAnalyseRangeA", Max = "!GetUpperMaxAnalyseRangeA")]
        [Unit("!GetAnalyseRangeUnit_A", "false")]
        [Group("Input")]
        [Order(40)]
        [Description("lblMaxanalyserangedescA")]
        public float MaxrangeA
        {
            get { return _MaxRangeA; }
            set
            {
                // MaxrangeA also becomes SubChanA's end process value, mirroring MinrangeA and the
                // start value.
                _MaxRangeA = value;
                SubChanA.EndProcessValue = value;
                RaisePropertyChanged("MaxrangeA");
                UpdateRanges();
            }
        }
        #endregion


        #region property TempOffsetA
        /// <summary>
        /// Temperature offset of sub-channel A, written to A's TC block; editable only for
        /// two-sensor types with a real sensor A.
        /// </summary>
        private float _TempOffsetA;
        [Active("!TempOffsetActive_A")]
        [Visible("!TempOffsetVisible_A")]
        [DisplayName("lblTempoffsetA")]
        [RangeValidator(Min = "-200", Max = "300")]
        [Unit("!GetAnalyseRangeUnit_A", "false")]
        [Group("Input")]
        [Order(50)]
        [Description("lblTempoffsetdescA")]
        public float TempoffsetA
        {
            get { return _TempOffsetA; }
            set
            {
                // Not passed to SubChanA and not part of UpdateRanges; it reaches the device only
                // through SetMeasurementTCSettings.
                _TempOffsetA = value;
                RaisePropertyChanged("TempoffsetA");
            }
        }
        #endregion

        #region property SensorB
        /// <summary>
        /// The display name is taken from SensorBDisplayName, so this label changes with the input
        /// type.
        /// </summary>
        [DisplayName("!SensorBDisplayName")]

        [ReadOnly(true)]
        [Group("Input")]
        [ActionHook("sensorBtnB", "...", "")]
        [Order(120)]
        public string SensorB
        {
            get
            {
                if (_selectedSensorB == null)
                    return "";
                return _selectedSensorB.NameNew;
            }
        }

        /// <summary>
        /// Backing field of SelectedSensorB; compared by reference in the setter.
        /// </summary>
        private TemperatureSensor _selectedSensorB;
        public TemperatureSensor SelectedSensorB
        {
            get { return _selectedSensorB; }
            set
            {
                // Same rule as for sensor A: only a different object starts the chain of default
                // reset, source rebuild and range copy.
                if (_selectedSensorB != value)
                {
                    _selectedSensorB = value;
                    SubChanB.SelectedSensor = value;
                    RaisePropertyChanged("SelectedSensorB");
                    RaisePropertyChanged("SensorB");
                    UpdatePropertyDefaults(_selectedSensorB, 'B');
                    UpdateScalarSources();
                    UpdateRanges();
                }
            }
        }
        #endregion

        #region property MinrangeB
        /// <summary>
        /// Lower analyse range of sub-channel B; for TC and RTD it is the block's measuring range
        /// start, for process inputs the voltage of the first table entry.
        /// </summary>
        private float _MinRangeB;
        [DisplayName("!MinanalyserangeB")]
        [RangeValidator(Min = "!GetLowerMinAnalyseRangeB", Max = "!GetUpperMinAnalyseRangeB")]
        [Active("!PropsBActive")]
        [Visible("true")]
        [Unit("!GetAnalyseRangeUnit_B", "false")]
        [Group("Input")]
        [Order(130)]
        [Description("!MinanalyserangedescB")]
        public float MinrangeB
        {
            get { return _MinRangeB; }
            set
            {
                _MinRangeB = value;
                // MinrangeB and StartProcessValue both write SubChanB.StartProcessValue, so
                // whichever is set last wins. Loading a process profile sets the range before the
                // start value.
                SubChanB.StartProcessValue = value;
                RaisePropertyChanged("MinrangeB");
                UpdateRanges();
            }
        }
        #endregion

        #region property MaxrangeB
        /// <summary>
        /// Upper analyse range of sub-channel B; for process inputs it is the voltage of the second
        /// table entry.
        /// </summary>
        private float _MaxRangeB;

        [DisplayName("!MaxanalyserangeB")]
        [RangeValidator(Min = "!GetLowerMaxAnalyseRangeB", Max = "!GetUpperMaxAnalyseRangeB")]
        [Active("!PropsBActive")]
        [Visible("true")]
        [Unit("!GetAnalyseRangeUnit_B", "false")]
        [Group("Input")]
        [Order(140)]
        [Description("!MaxanalyserangedescB")]
        public float MaxrangeB
        {
            get { return _MaxRangeB; }
            set
            {
                // Like MinrangeB, this shares SubChanB.EndProcessValue with EndProcessValue, so
                // the later of the two assignments is what the sub-channel holds.
                _MaxRangeB = value;
                SubChanB.EndProcessValue = value;
                RaisePropertyChanged("MaxrangeB");
                UpdateRanges();
            }
        }
        #endregion

        #region property StartProcessValue
        /// <summary>
        /// Process value at the low end of the range; written as the displacement of the first
        /// linearisation entry, with a validator range of -999999.99 to 999999.99.
        /// </summary>
        private float _startProcessValue;
        [Visible("!PropsProcessBActive")]
        [DisplayName("lblStartProcessValue")]
        [RangeValidator(Min = "-999999.99", Max = "999999.99")]
        [Active("!PropsProcessBActive")]
        [Unit("!GetProcessUnit", "false")]
        [Group("Input")]
        [Order(150)]
        [Description("lblStartProcessValueDesc")]
        public float StartProcessValue
        {
            get { return _startProcessValue; }
            set
            {
                // Every assignment also refreshes the process scalar source's range through
                // UpdateRanges.
                _startProcessValue = value;
                SubChanB.StartProcessValue = value;
                RaisePropertyChanged("StartProcessValue");
                UpdateRanges();
            }
        }
        #endregion

        #region property EndProcessValue
        /// <summary>
        /// Process value at the high end of the range; written as the displacement of the second
        /// linearisation entry.
        /// </summary>
        private float _endProcessValue;
        [Visible("!PropsProcessBActive")]
        [DisplayName("lblEndProcessValue")]
        [RangeValidator(Min = "-999999.99", Max = "999999.99")]
        [Active("!PropsProcessBActive")]
        [Unit("!GetProcessUnit", "false")]
        [Group("Input")]
        [Order(160)]
        [Description("lblEndProcessValueDesc")]
        public float EndProcessValue
        {
            get { return _endProcessValue; }
            set
            {
                // Stored, passed to SubChanB and copied into the process source's RangeMax on each
                // assignment.
                _endProcessValue = value;
                SubChanB.EndProcessValue = value;
                RaisePropertyChanged("EndProcessValue");
                UpdateRanges();
            }
        }
        #endregion

        #region property ProcessUnit
        /// <summary>
        /// Unit of the process value, chosen from TheUnits; stored in BasisInfo under PROCESS_UNIT
        /// plus the input number when metadata is written.
        /// </summary>
        [Visible("!PropsProcessBActive")]
        [DisplayName("lblProcessUnit")]
        [Selection("TheUnits", "DisplayName")]
        [Active("!PropsProcessBActive")]
        [Group("Input")]
        [Order(165)]
        [Description("lblProcessUnitDesc")]
        public UnitWrapper ProcessUnit
        {
            get { return _processUnitWrapper; }
            set
            {
                // UpdateRanges runs before SubChanB receives the unit, so the process source's
                // UnitId is already current when the sub-channel is told.
                _processUnitWrapper = value;
                RaisePropertyChanged("ProcessUnit");
                UpdateRanges();
                SubChanB.ProcessUnit = value;
            }
        }

        private UnitWrapper _processUnitWrapper;
        #endregion

        /// <summary>
        /// List of selectable units; ResetPropertyDefaults reads it during construction, so it is
        /// always built by the time the constructor returns.
        /// </summary>
        public IEnumerable<UnitWrapper> TheUnits
        {
            get
            {
                // The list is built once on first access and sorted by display name.
                if (theUnits == null)
                {
                    InitUnitWrapper();
                }

                return theUnits;
            }
        }
        /// <summary>
        /// Backing list of TheUnits; null until the first read.
        /// </summary>
        private List<UnitWrapper> theUnits;
        /// <summary>
        /// Wraps every Unit entry of the unit resource dictionary in a UnitWrapper.
        /// </summary>
        private void InitUnitWrapper()
        {
            theUnits = new List<UnitWrapper>();
            foreach (var unitKey in i18nManager.GetUnitResourceDictionary().GetAll<Unit>())
            {
                theUnits.Add(new UnitWrapper(unitKey));
            }
            // LINQ OrderBy is stable, so units with equal display names keep the dictionary's
            // order.
            theUnits = theUnits.OrderBy(uw => uw.DisplayName).ToList();
        }

        #region property TempOffsetB
        /// <summary>
        /// Temperature offset of sub-channel B, written to B's TC or RTD block; process blocks do
        /// not take it.
        /// </summary>
        private float _TempOffsetB;
        [Active("!TempOffsetActive_B")]
        [Visible("!TempOffsetVisible_B")]
        [DisplayName("!TempoffsetdispB")]
        [RangeValidator(Min = "-200", Max = "300")]
        [Unit("!GetAnalyseRangeUnit_B", "false")]
        [Group("Input")]
        [Order(170)]
        [Description("!TempoffsetdescB")]
        public float TempoffsetB
        {
            get { return _TempOffsetB; }
            set
            {
                _TempOffsetB = value;
                RaisePropertyChanged("TempoffsetB");
            }
        }
        #endregion

        #region property ZeroPoint
        /// <summary>
        /// Written to the process block's Zeropoint and read back from it; validator range
        /// -99999.99 to 99999.99.
        /// </summary>
        private float _zeroPoint;
        [Visible("!PropsProcessBActive")]
        [Active("!PropsProcessBActive")]
        [DisplayName("lblZeroPoint")]
        [RangeValidator(Min = "-99999.99", Max = "99999.99")]
        [Group("Input")]
        [Order(180)]
        [Description("lblZeroPointdesc")]
        public float ZeroPoint
        {
            get { return _zeroPoint; }
            set
            {
                _zeroPoint = value;
                RaisePropertyChanged("ZeroPoint");
            }
        }
        #endregion

        #region property GainFactor
        /// <summary>
        /// Written to the process block's Gainfactor and read back from it; validator range 0.9 to
        /// 1.1.
        /// </summary>
        private float _gainFactor;
        [Visible("!PropsProcessBActive")]
        [Active("!PropsProcessBActive")]
        [DisplayName("lblGainFactor")]
        [RangeValidator(Min = "0.9", Max = "1.1")]
        [Group("Input")]
        [Order(190)]
        [Description("lblGainFactordesc")]
        public float GainFactor
        {
            get { return _gainFactor; }
            set
            {
                _gainFactor = value;
                RaisePropertyChanged("GainFactor");
            }
        }
        #endregion

        #region decl properties for channel A visible in profileview
        /// <summary>
        /// True for the two-sensor types, the only ones in which sub-channel A carries a sensor.
        /// </summary>
        public bool ChannelAActive
        {
            get
            {
                return (Inputtype == InputType.TC_TC || Inputtype == InputType.TC_RTD);
            }
        }

        /// <summary>
        /// False only for the Off sensor; a null sensor counts as active here, unlike in
        /// CheckSensorValid.
        /// </summary>
        public bool PropsAActive
        {
            get
            {
                return (!(SelectedSensorA is TemperatureSensorOff));
            }
        }

        /// <summary>
        /// Combines the two rules: a real sensor A and a two-sensor input type.
        /// </summary>
        public bool TempOffsetActive_A
        {
            get
            {
                return ((!(SelectedSensorA is TemperatureSensorOff)) && (Inputtype == InputType.TC_TC || Inputtype == InputType.TC_RTD));
            }
        }

        /// <summary>
        /// Visibility depends on the type alone; editability additionally needs a real sensor A.
        /// </summary>
        public bool TempOffsetVisible_A
        {
            get
            {
                return ((Inputtype == InputType.TC_TC || Inputtype == InputType.TC_RTD));
            }
        }

        /// <summary>
        /// These range limits dereference the selected sensor, so a sensor must be selected
        /// whenever the validators run. Min and max share the sensor's full range.
        /// </summary>
        public string GetLowerMinAnalyseRangeA() { return SelectedSensorA.MinRange.ToString(); }
        public string GetUpperMinAnalyseRangeA() { return SelectedSensorA.MaxRange.ToString(); }
        /// <summary>
        /// The lower limit of the max field equals the lower limit of the min field, so both fields
        /// accept the whole sensor range.
        /// </summary>
        public string GetLowerMaxAnalyseRangeA() { return GetLowerMinAnalyseRangeA(); }
        public string GetUpperMaxAnalyseRangeA() { return GetUpperMinAnalyseRangeA(); }
        /// <summary>
        /// Units of A's range fields come from the selected sensor's measuring unit id.
        /// </summary>
        public string GetAnalyseRangeUnit_A() { return SelectedSensorA.MeasuringUnitId; }

        #endregion decl properties for channel A visible in profileview

        #region decl properties for channel B visible in profileview

        /// <summary>
        /// B's limits follow the same pattern as A's, taken from sensor B; a null sensor B makes
        /// these methods throw.
        /// </summary>
        public string GetLowerMinAnalyseRangeB() { return SelectedSensorB.MinRange.ToString(); }
        public string GetUpperMinAnalyseRangeB() { return SelectedSensorB.MaxRange.ToString(); }
        /// <summary>
        /// Min and max share B's full range here too; CheckAnalyseRangeB keeps min below max.
        /// </summary>
        public string GetLowerMaxAnalyseRangeB() { return GetLowerMinAnalyseRangeB(); }
        public string GetUpperMaxAnalyseRangeB() { return GetUpperMinAnalyseRangeB(); }
        /// <summary>
        /// Units of B's range fields come from sensor B's measuring unit id.
        /// </summary>
        public string GetAnalyseRangeUnit_B() { return SelectedSensorB.MeasuringUnitId; }

        /// <summary>
        /// Returns an empty string when no unit is chosen; WriteMetadataToContainer uses this as
        /// the unit of the process value fields.
        /// </summary>
        private string GetProcessUnit()
        {
            return ProcessUnit != null ? ProcessUnit.UnitKey : "";
        }

        /// <summary>
        /// False only for the Off sensor; a null sensor B counts as active, as with PropsAActive.
        /// </summary>
        public bool PropsBActive
        {
            get
            {
                return (!(SelectedSensorB is TemperatureSensorOff));
            }
        }

        /// <summary>
        /// Visible for every type except PROCESS, OFF included.
        /// </summary>
        public bool TempOffsetVisible_B
        {
            get
            {
                return (Inputtype != InputType.PROCESS);
            }
        }

        /// <summary>
        /// Editable for a real sensor B and any type except PROCESS.
        /// </summary>
        public bool TempOffsetActive_B
        {
            get
            {
                return ((!(SelectedSensorB is TemperatureSensorOff)) && (Inputtype != InputType.PROCESS));
            }
        }

        /// <summary>
        /// Process fields are visible and editable only for a process input with a real sensor on
        /// B.
        /// </summary>
        public bool PropsProcessBActive
        {
            get
            {
                return ((!(SelectedSensorB is TemperatureSensorOff)) && (Inputtype == InputType.PROCESS));
            }
        }

        public string SensorBDisplayName
        {
            get
            {
                // The B suffix appears only when two sensors are used. For single-sensor types the
                // suffix is empty.
                return GetTranslation("lblSensor_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }

        /// <summary>
        /// Same pattern as SensorBDisplayName: the B suffix appears only for TC_RTD and TC_TC.
        /// </summary>
        public string TemperatureValue_X
        {
            get
            {
                return GetTranslation("lblTemperatureValue_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }

        /// <summary>
        /// Label text of MinrangeB; for single-sensor types the suffix is empty and trimmed away.
        /// </summary>
        public string MinanalyserangeB
        {
            get
            {
                return GetTranslation("lblMinanalyserange_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }

        public string MaxanalyserangeB
        {
            get
            {
                return GetTranslation("lblMaxanalyserange_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }

        /// <summary>
        /// Label text of TempoffsetB with the same suffix rule.
        /// </summary>
        public string TempoffsetdispB
        {
            get
            {
                return GetTranslation("lblTempoffset_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }

        /// <summary>
        /// Description text of MinrangeB with the same suffix rule.
        /// </summary>
        public string MinanalyserangedescB
        {
            get
            {
                return GetTranslation("lblMinanalyserangedesc_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }

        public string MaxanalyserangedescB
        {
            get
            {
                return GetTranslation("lblMaxanalyserangedesc_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }

        public string TempoffsetdescB
        {
            get
            {
                return GetTranslation("lblTempoffsetdesc_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }

        /// <summary>
        /// The resource string serves as a format with {0} for the suffix; for a key that yields
        /// null, string.Format throws ArgumentNullException.
        /// </summary>
        public string GetTranslation(string key, string suffix = "")
        {
            // Trim removes the blank left where an empty suffix is inserted into the label.
            return string.Format(i18nManager.GetResourceDictionary("LanviVia")[key] as string, suffix).Trim();
        }
        #endregion decl properties for channel B visible in profileview
       
        /// <summary>
        /// Returns null when the range is valid. An error is reported only for two-sensor types
        /// with a valid sensor A whose minimum is not below its maximum. Equal values count as an
        /// error.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckAnalyseRangeA()
        {
            // Null means the range passes; only the branch below creates a result.
            CheckResult result = null;

            // Example: MinrangeA and MaxrangeA both 100 with TC_TC and a thermocouple on A give an
            // error; the same values with RTD give null.
            if (MinrangeA >= MaxrangeA)
            {
                // Single-sensor types skip A entirely, since A carries no sensor there.
                if (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC)
                {
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        // MaxrangeA is passed first, so the message says the maximum must be
                        // greater than the minimum.
                        result = this.GetCheckResult(() => MaxrangeA, () => MinrangeA);
                    }
                }
            }
            return result;
        }

        [CrossCheckMethod]
        public CheckResult CheckAnalyseRangeB()
        {
            // Null means the range of B passes.
            CheckResult result = null;

            // Sub-channel B is checked for every type except OFF.
            if (MinrangeB >= MaxrangeB && Inputtype != InputType.OFF)
            {
                // A null or Off sensor on B suppresses the error even for an inverted range.
                if (CheckSensorValid(SelectedSensorB))
                {
                    // Passes MaxrangeB first, like the A check.
                    result = this.GetCheckResult(() => MaxrangeB, () => MinrangeB);
                }
            }
            return result;
        }

        [CrossCheckMethod]
        public CheckResult CheckProcessValueRange()
        {
            // Null means the process range passes.
            CheckResult result = null;

            // The start must be strictly below the end, and this is checked only for process
            // inputs.
            if (StartProcessValue >= EndProcessValue && Inputtype == InputType.PROCESS)
            {
                // As for the analyse ranges, no error is reported while B holds no real sensor.
                if (CheckSensorValid(SelectedSensorB))
                {
                    // Example: StartProcessValue 50 and EndProcessValue 20 on a process input with
                    // a real sensor give a result naming EndProcessValue first.
                    result = this.GetCheckResult(() => EndProcessValue, () => StartProcessValue);
                }
            }
            return result;
        }

        /// <summary>
        /// The message says the first property must be greater than the second. Both properties are
        /// attached so both can be marked.
        /// </summary>
        private CheckResult GetCheckResult<T>(Expression<Func<T>> first, Expression<Func<T>> second)
        {
            // Display names come from each property's DisplayName attribute resolved in the
            // LanviVia resources, so the message uses the same texts as the form labels.
            var firstDisplayName = PropertyHelper.GetDisplayName(this, first, "LanviVia");
            var secondDisplayName = PropertyHelper.GetDisplayName(this, second, "LanviVia");

            // The message is the localized lblMustBeGreaterThan text with the two display names
            // filled in, first as {0} and second as {1}.
            var result = new CheckResult
            {
                Message = String.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan",
                "LanviVia"), firstDisplayName, secondDisplayName),
                PropertyInfos = { PropertyHelper.GetProperty(second), PropertyHelper.GetProperty(first) }
            };
            return result;
        }

        #region WriteToContainer/ReadFromContainer

        /// <summary>
        /// The sensor settings go first, because they may switch the input to OFF and replace
        /// sensors. The measurement blocks and metadata written after that then follow the
        /// corrected state.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            // May change Inputtype and both sensors, and writes the sensor block from the result.
            SetSensorSettings(configContainer);
            // Writes the measurement blocks for the type that SetSensorSettings left.
            SetMeasureSettings(configContainer);
            WriteMetadataToContainer(configContainer);
            // Written last; besides the status manager block it also gives both sub-channels fresh
            // not-OK data sources built from the current masks.
            WriteStatusManagerToContainer(configContainer);
        }

        #region meta data
        /// <summary>
        /// Writes the display description of this input into the status metadata: channel names,
        /// channel-OK widgets, status value fields, trend widgets, evaluation options and the A/B
        /// summary values, stored once at the end.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container)
        {
            // When neither sensor is valid, no display metadata for this input is written at all.
            if (!CheckSensorValid(SelectedSensorA) && !CheckSensorValid(SelectedSensorB)) return;
            // Takes the status metadata from the container; all entries below go into this
            // document until it is stored back at the end.
            var msettings = ProfileHelper.GetStatusMetaData(container);
            // Inputs 1 to 4 each write their name key and point id; any other ChannelNo writes
            // neither.
            switch (ChannelNo)
            {
                case 1:
                    msettings.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                    msettings.SetElement("GUI.Channels.1.PointId.C", PointId);
                    // The card info paths are built from the card and channel tags, C1 and CH1 for
                    // input 1.
                    msettings.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
                    msettings.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", PointId);
                    break;

                case 2:
                    msettings.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                    msettings.SetElement("GUI.Channels.2.PointId.C", PointId);
                    msettings.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
                    msettings.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", PointId);
                    break;

                case 3:
                    msettings.SetElement("GUI.Channels.3.Name.TT", "lblChannel3");
                    msettings.SetElement("GUI.Channels.3.PointId.C", PointId);
                    msettings.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C3", "CH3") + ".TT", "lblPointId3");
                    msettings.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C3", "CH3") + ".C", PointId);
                    break;

                case 4:
                    msettings.SetElement("GUI.Channels.4.Name.TT", "lblChannel4");
                    msettings.SetElement("GUI.Channels.4.PointId.C", PointId);
                    msettings.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C4", "CH4") + ".TT", "lblPointId4");
                    msettings.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C4", "CH4") + ".C", PointId);
                    break;
            }

            #region widget: ChannelOK

            // Supplies the bit constants for the system status masks used below.
            var systemStateConst = new SystemStateConst();

            // Per-sensor sources; they stay null for a ChannelNo outside 1 to 4.
            BlockDataSource CokBDSA = null;
            BlockDataSource CokBDSB = null;

            // Card health reacts only to the card-wide error bits. The per-channel sensor bits are
            // kept apart in the sources below.
            BlockDataSource CardHealthBDS = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.SW_ERR | systemStateConst.HW_ERR | systemStateConst.STATUS_NOT_OPERATIONAL | systemStateConst.TEMP_SHUTDOWN);
            // The not-OK sources use the full channel mask, which holds the card-wide bits and,
            // when the sensor is valid and the input is on, the sensor bit.
            BlockDataSource _chNotOkBDSA = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, GetChannelNOkMask(MeasureChannelNoA));
            BlockDataSource _chNotOkBDSB = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, GetChannelNOkMask(MeasureChannelNoB));

            // The per-sensor bit follows the 2n-1 / 2n pairing. Input 3, for example, watches
            // SENSOR_IDX5_NOK for A and SENSOR_IDX6_NOK for B.
            switch (ChannelNo)
            {
                case 1:
                    CokBDSA = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.SENSOR_IDX1_NOK);
                    CokBDSB = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.SENSOR_IDX2_NOK);
                    break;

                case 2:
                    CokBDSA = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.SENSOR_IDX3_NOK);
                    CokBDSB = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.SENSOR_IDX4_NOK);
                    break;

                case 3:
                    CokBDSA = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.SENSOR_IDX5_NOK);
                    CokBDSB = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.SENSOR_IDX6_NOK);
                    break;

                case 4:
                    CokBDSA = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.SENSOR_IDX7_NOK);
                    CokBDSB = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.SENSOR_IDX8_NOK);
                    break;
            }

            // Computed once here and reused for the status values switch; the evaluation switch
            // further down calls GetMeasType again.
            MeasType mt = GetMeasType();
            switch (mt)
            {
                // Only sub-channel A is measured here, so only the A widget is added.
                case MeasType.TC_A:
                    // The full not-OK source drives the head flag and the sensor-bit source drives
                    // the sensor flag, passed in that parameter order.
                    AddSubChanOKWidget(msettings, _chNotOkBDSA, CokBDSA, CardHealthBDS, "A");
                    break;

                // Two-sensor types get one widget per sub-channel, with suffixes A and B in their
                // titles.
                case MeasType.TC_TC:
                case MeasType.TC_RTD_2WIRE:
                    AddSubChanOKWidget(msettings, _chNotOkBDSA, CokBDSA, CardHealthBDS, "A");
                    AddSubChanOKWidget(msettings, _chNotOkBDSB, CokBDSB, CardHealthBDS, "B");
                    break;

                case MeasType.RTD_2WIRE:
                case MeasType.RTD_3WIRE:
                case MeasType.RTD_4WIRE:
                case MeasType.TC_B:
                case MeasType.VOLT_0_1:
                case MeasType.VOLT_0_10:
                case MeasType.AMPERE_0_20:
                case MeasType.AMPERE_4_20:
                    // Single-sensor types show one channel-OK widget built from the B sources,
                    // labeled without an A/B suffix.
                    AddSubChanOKWidget(msettings, _chNotOkBDSB, CokBDSB, CardHealthBDS, "B", false);
                    break;
            }
            #endregion

            #region widget: input measurement values

            // measuredValuesA feeds the StatusValuesA widget and measuredValuesB the StatusValuesB
            // widget; an empty list writes no widget at all.
            var measuredValuesA = new List<Tuple<string, BlockDataSource, string, BlockDataSource>>();
            var measuredValuesB = new List<Tuple<string, BlockDataSource, string, BlockDataSource>>();

            // Live values come from the temp/proc status block of each measurement channel at
            // sub-index 0.
            var measurementBA = new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoA, 0);
            var measurementBB = new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoB, 0);

            // The named tuples are kept so the summary Value, ValueMin and ValueMax entries below
            // can reuse the same data sources.
            Tuple<string, BlockDataSource, string, BlockDataSource> valuev8 = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> valuev8MinA = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> valuev8MaxA = null;

            Tuple<string, BlockDataSource, string, BlockDataSource> valuer8 = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> valuer8Min = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> valuer8Max = null;

            // Set only for voltage and current inputs; when set, the summary of B shows the
            // process value.
            Tuple<string, BlockDataSource, string, BlockDataSource> procval = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> procvalmin = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> procvalmax = null;

            switch (mt)
            {
                // The sensor label is plain lblSensor because only A is measured; every field's
                // validity comes from A's not-OK source.
                case MeasType.TC_A:
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        valuev8 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensor",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._TemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSA);
                        valuev8MinA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSA);
                        valuev8MaxA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSA);
                        measuredValuesA.Add(valuev8);
                        measuredValuesA.Add(valuev8MinA);
                        measuredValuesA.Add(valuev8MaxA);
                        // Thermocouples also show the raw voltage in millivolts with its min and
                        // max, in that order.
                        measuredValuesA.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._VoltageValue)),
                            "unit_millivolt", _chNotOkBDSA));
                        measuredValuesA.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinVoltageValue)),
                            "unit_millivolt", _chNotOkBDSA));
                        measuredValuesA.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxVoltageValue)),
                            "unit_millivolt", _chNotOkBDSA));
                    }
                    break;

                // Same six fields as TC_A but read from B's status block, with B's not-OK source.
                case MeasType.TC_B:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        valuer8 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensor",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._TemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        valuer8Min = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        valuer8Max = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        measuredValuesB.Add(valuer8);
                        measuredValuesB.Add(valuer8Min);
                        measuredValuesB.Add(valuer8Max);

                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._VoltageValue)),
                            "unit_millivolt", _chNotOkBDSB));
                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinVoltageValue)),
                            "unit_millivolt", _chNotOkBDSB));
                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxVoltageValue)),
                            "unit_millivolt", _chNotOkBDSB));
                    }
                    break;

                // A shows temperature and voltage, B temperature and resistance in ohms, each
                // sub-channel gated by its own sensor.
                case MeasType.TC_RTD_2WIRE:
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        valuev8 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensorA",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._TemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSA);
                        valuev8MinA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSA);
                        valuev8MaxA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSA);
                        measuredValuesA.Add(valuev8);
                        measuredValuesA.Add(valuev8MinA);
                        measuredValuesA.Add(valuev8MaxA);

                        measuredValuesA.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._VoltageValue)),
                            "unit_millivolt", _chNotOkBDSA));
                        measuredValuesA.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinVoltageValue)),
                            "unit_millivolt", _chNotOkBDSA));
                        measuredValuesA.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxVoltageValue)),
                            "unit_millivolt", _chNotOkBDSA));
                    }
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        valuer8 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensorB",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._TemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        valuer8Min = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        valuer8Max = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        measuredValuesB.Add(valuer8);
                        measuredValuesB.Add(valuer8Min);
                        measuredValuesB.Add(valuer8Max);

                        // The RTD side shows resistance instead of voltage.
                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblResistor",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._ResistorValue)),
                            "unit_ohm", _chNotOkBDSB));
                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinResistorValue)),
                            "unit_ohm", _chNotOkBDSB));
                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxResistorValue)),
                            "unit_ohm", _chNotOkBDSB));
                    }
                    break;

                // Both sides show temperature and millivolt voltage, with the A/B-specific sensor
                // labels.
                case MeasType.TC_TC:
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        valuev8 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensorA",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._TemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSA);
                        valuev8MinA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSA);
                        valuev8MaxA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSA);
                        measuredValuesA.Add(valuev8);
                        measuredValuesA.Add(valuev8MinA);
                        measuredValuesA.Add(valuev8MaxA);

                        measuredValuesA.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._VoltageValue)),
                            "unit_millivolt", _chNotOkBDSA));
                        measuredValuesA.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinVoltageValue)),
                            "unit_millivolt", _chNotOkBDSA));
                        measuredValuesA.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBA, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxVoltageValue)),
                            "unit_millivolt", _chNotOkBDSA));
                    }
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        valuer8 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensorB",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._TemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        valuer8Min = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        valuer8Max = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        measuredValuesB.Add(valuer8);
                        measuredValuesB.Add(valuer8Min);
                        measuredValuesB.Add(valuer8Max);

                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._VoltageValue)),
                            "unit_millivolt", _chNotOkBDSB));
                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinVoltageValue)),
                            "unit_millivolt", _chNotOkBDSB));
                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxVoltageValue)),
                            "unit_millivolt", _chNotOkBDSB));
                    }
                    break;

                // All three RTD wire modes show the same fields; max is built before min here, but
                // the list order is still value, min, max.
                case MeasType.RTD_2WIRE:
                case MeasType.RTD_3WIRE:
                case MeasType.RTD_4WIRE:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        valuer8 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensor",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._TemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        valuer8Max = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        valuer8Min = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinTemperatureValue)),
                            "unit_degree_celsius", _chNotOkBDSB);
                        measuredValuesB.Add(valuer8);
                        measuredValuesB.Add(valuer8Min);
                        measuredValuesB.Add(valuer8Max);

                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblResistor",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._ResistorValue)),
                            "unit_ohm", _chNotOkBDSB));
                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinResistorValue)),
                            "unit_ohm", _chNotOkBDSB));
                        measuredValuesB.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxResistorValue)),
                            "unit_ohm", _chNotOkBDSB));
                    }
                    break;

                // Voltage inputs show the raw voltage in volts and then the scaled process value
                // in the chosen process unit.
                case MeasType.VOLT_0_1:
                case MeasType.VOLT_0_10:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        valuer8 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._VoltageValue)),
                            "unit_volt", _chNotOkBDSB);
                        valuer8Min = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinVoltageValue)),
                            "unit_volt", _chNotOkBDSB);
                        valuer8Max = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxVoltageValue)),
                            "unit_volt", _chNotOkBDSB);
                        measuredValuesB.Add(valuer8);
                        measuredValuesB.Add(valuer8Min);
                        measuredValuesB.Add(valuer8Max);
                        // procval uses GetProcessUnit, so with no unit chosen its unit string is
                        // empty.
                        procval = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblProcVal",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._ProcessValue)),
                            GetProcessUnit(), _chNotOkBDSB);

                        procvalmin = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinProcessValue)),
                            GetProcessUnit(), _chNotOkBDSB);

                        procvalmax = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxProcessValue)),
                            GetProcessUnit(), _chNotOkBDSB);

                        measuredValuesB.Add(procval);
                        measuredValuesB.Add(procvalmin);
                        measuredValuesB.Add(procvalmax);
                    }
                    break;

                // Current inputs show milliamperes in place of the voltage fields, followed by the
                // same process value fields.
                case MeasType.AMPERE_0_20:
                case MeasType.AMPERE_4_20:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        valuer8 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblCurrent",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._CurrentValue)),
                            "unit_milliampere", _chNotOkBDSB);
                        valuer8Min = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinCurrentValue)),
                            "unit_milliampere", _chNotOkBDSB);
                        valuer8Max = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxCurrentValue)),
                            "unit_milliampere", _chNotOkBDSB);
                        measuredValuesB.Add(valuer8);
                        measuredValuesB.Add(valuer8Min);
                        measuredValuesB.Add(valuer8Max);

                        procval = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblProcVal",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._ProcessValue)),
                            GetProcessUnit(), _chNotOkBDSB);

                        procvalmin = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MinProcessValue)),
                            GetProcessUnit(), _chNotOkBDSB);

                        procvalmax = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max",
                            BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(measurementBB, (Expression<Func<StatusDataTempProc, float>>)(blk => blk._MaxProcessValue)),
                            GetProcessUnit(), _chNotOkBDSB);

                        measuredValuesB.Add(procval);
                        measuredValuesB.Add(procvalmin);
                        measuredValuesB.Add(procvalmax);
                    }
                    break;
            }
            // Status fields are only written for a sub-channel that has at least one measured
            // value.
            var pathPrefix = "";
            if (measuredValuesA.Count > 0)
            {
                // The widget is registered with order STATUS_VALUES and title lblStatusValues
                // before its numbered fields are written.
                pathPrefix = SubChanA.MetaDataGuiPath + ".Widgets.StatusValuesA";
                UIMetaDataFieldsWidgetPaths.SetUiWidget(msettings, pathPrefix, 2, GuiWidgetOrder.STATUS_VALUES, "lblStatusValues");
                WriteChannelStatusFields(pathPrefix, msettings, measuredValuesA);
            }
            if (measuredValuesB.Count > 0)
            {
                // B's widget is placed under SubChanA's GUI path too, set apart by the
                // StatusValuesB suffix.
                pathPrefix = SubChanA.MetaDataGuiPath + ".Widgets.StatusValuesB";
                UIMetaDataFieldsWidgetPaths.SetUiWidget(msettings, pathPrefix, 2, GuiWidgetOrder.STATUS_VALUES, "lblStatusValues");
                WriteChannelStatusFields(pathPrefix, msettings, measuredValuesB);
            }
            #endregion

            // Trend widgets follow the scalar sources that UpdateScalarSources assigned, so a
            // sub-channel without a valid sensor gets no trend.
            WriteChannelTrendWidgets(msettings, SubChanA.ScalarSources, 'A');
            WriteChannelTrendWidgets(msettings, SubChanB.ScalarSources, 'B');

            #region ParallelValues
            // Data paths end in the sub-channel letter and a dot, so every entry below is written
            // as the sub-channel path plus A or B plus the field name.
            var MetaDataDataPathA = SubChanA.MetaDataDataPath + "A" + ".";
            var MetaDataDataPathB = SubChanB.MetaDataDataPath + "B" + ".";

            // The Evaluation option tells the display how the A and B values relate for each
            // measurement type. A and B must be set together for every case.
            switch (GetMeasType())
            {
                // TC_A writes 1 for A and 0 for B.
                case MeasType.TC_A:
                    msettings.SetElement(MetaDataDataPathA + "Evaluation.C", (int)ParativeValueOption.OptionOneChIsParallel);
                    msettings.SetElement(MetaDataDataPathB + "Evaluation.C", (int)ParativeValueOption.OptionTwoChIsParallel);
                    break;

                case MeasType.RTD_2WIRE:
                case MeasType.RTD_3WIRE:
                case MeasType.RTD_4WIRE:
                case MeasType.TC_B:
                    // Types measured only on B write 0 for A and 1 for B.
                    msettings.SetElement(MetaDataDataPathA + "Evaluation.C", (int)ParativeValueOption.OptionTwoChIsParallel);
                    msettings.SetElement(MetaDataDataPathB + "Evaluation.C", (int)ParativeValueOption.OptionOneChIsParallel);
                    break;

                case MeasType.TC_RTD_2WIRE:
                case MeasType.TC_TC:
                    // Both sub-channels carry a temperature, so both get 1.
                    msettings.SetElement(MetaDataDataPathA + "Evaluation.C", (int)ParativeValueOption.OptionOneChIsParallel);
                    msettings.SetElement(MetaDataDataPathB + "Evaluation.C", (int)ParativeValueOption.OptionOneChIsParallel);
                    break;

                case MeasType.VOLT_0_1:
                case MeasType.VOLT_0_10:
                    // Voltage inputs write 0 for A and 2 for B.
                    msettings.SetElement(MetaDataDataPathA + "Evaluation.C", (int)ParativeValueOption.OptionTwoChIsParallel);
                    msettings.SetElement(MetaDataDataPathB + "Evaluation.C", (int)ParativeValueOption.OptionThreeChIsParallel);
                    break;

                case MeasType.AMPERE_0_20:
                case MeasType.AMPERE_4_20:
                    // Current inputs write 0 for A and 3 for B.
                    msettings.SetElement(MetaDataDataPathA + "Evaluation.C", (int)ParativeValueOption.OptionTwoChIsParallel);
                    msettings.SetElement(MetaDataDataPathB + "Evaluation.C", (int)ParativeValueOption.OptionFourChIsParallel);
                    break;
            }
            #endregion ParallelValues

            // Summary value entries are written only for sub-channels that produced a value in the
            // switch above. A sub-channel with an invalid sensor gets none.
            var MetaPathSensorValue = "";
            if (valuev8 != null)
            {
                MetaPathSensorValue = MetaDataDataPathA + "Value";
                // Value, min and max reuse the data sources of the status fields, so the summary
                // and the widget read the same fields of the status block.
                msettings.SetElement(MetaPathSensorValue + ".DS", valuev8.Item2);
                // The unit key is turned into a unit id through the i18n manager; min, max and
                // both range entries take the unit of the main value.
                msettings.SetElement(MetaPathSensorValue + ".U", i18nManager.GetUnitId(valuev8.Item3));
                msettings.SetElement(MetaPathSensorValue + ".IV", true);

                // Min and max take their data sources from the matching tuples but their units
                // from valuev8.
                msettings.SetElement(MetaDataDataPathA + "ValueMin" + ".DS", valuev8MinA.Item2);
                msettings.SetElement(MetaDataDataPathA + "ValueMin" + ".U", i18nManager.GetUnitId(valuev8.Item3));

                msettings.SetElement(MetaDataDataPathA + "ValueMax" + ".DS", valuev8MaxA.Item2);
                msettings.SetElement(MetaDataDataPathA + "ValueMax" + ".U", i18nManager.GetUnitId(valuev8.Item3));

                // Range entries carry the configured analyse range, not the sensor limits.
                msettings.SetElement(MetaDataDataPathA + "ValueRangeMin" + ".C", MinrangeA);
                msettings.SetElement(MetaDataDataPathA + "ValueRangeMin" + ".U", i18nManager.GetUnitId(valuev8.Item3));
                msettings.SetElement(MetaDataDataPathA + "ValueRangeMax" + ".C", MaxrangeA);
                msettings.SetElement(MetaDataDataPathA + "ValueRangeMax" + ".U", i18nManager.GetUnitId(valuev8.Item3));
                // The same point id is written for A and for B.
                msettings.SetElement(MetaDataDataPathA + "PointId" + ".C", PointId);

                // ChannelOK points at A's full not-OK source, the same one the status fields use
                // for validity.
                msettings.SetElement(MetaDataDataPathA + "ChannelOK" + ".DS", _chNotOkBDSA);
                msettings.SetElement(MetaDataDataPathA + "ChannelOK" + ".I", true);
                msettings.SetElement(MetaDataDataPathA + "ChannelOK" + ".IV", true);
            }
            // For voltage and current inputs both valuer8 and procval are set, and the procval
            // block below writes the same B keys again with process data.
            if (valuer8 != null)
            {
                MetaPathSensorValue = MetaDataDataPathB + "Value";
                msettings.SetElement(MetaPathSensorValue + ".DS", valuer8.Item2);
                msettings.SetElement(MetaPathSensorValue + ".U", i18nManager.GetUnitId(valuer8.Item3));
                msettings.SetElement(MetaPathSensorValue + ".IV", true);

                msettings.SetElement(MetaDataDataPathB + "ValueMin" + ".DS", valuer8Min.Item2);
                msettings.SetElement(MetaDataDataPathB + "ValueMin" + ".U", i18nManager.GetUnitId(valuer8.Item3));

                msettings.SetElement(MetaDataDataPathB + "ValueMax" + ".DS", valuer8Max.Item2);
                msettings.SetElement(MetaDataDataPathB + "ValueMax" + ".U", i18nManager.GetUnitId(valuer8.Item3));

                msettings.SetElement(MetaDataDataPathB + "ValueRangeMin" + ".C", MinrangeB);
                msettings.SetElement(MetaDataDataPathB + "ValueRangeMin" + ".U", i18nManager.GetUnitId(valuer8.Item3));
                msettings.SetElement(MetaDataDataPathB + "ValueRangeMax" + ".C", MaxrangeB);
                msettings.SetElement(MetaDataDataPathB + "ValueRangeMax" + ".U", i18nManager.GetUnitId(valuer8.Item3));
                msettings.SetElement(MetaDataDataPathB + "PointId" + ".C", PointId);

                msettings.SetElement(MetaDataDataPathB + "ChannelOK" + ".DS", _chNotOkBDSB);
                msettings.SetElement(MetaDataDataPathB + "ChannelOK" + ".I", true);
                msettings.SetElement(MetaDataDataPathB + "ChannelOK" + ".IV", true);
            }
            // Process entries come last, so for voltage and current inputs the B summary ends with
            // the process value, its min and max and the process range.
            if (procval != null)
            {
                MetaPathSensorValue = MetaDataDataPathB + "Value";
                msettings.SetElement(MetaPathSensorValue + ".DS", procval.Item2);
                msettings.SetElement(MetaPathSensorValue + ".U", i18nManager.GetUnitId(procval.Item3));
                msettings.SetElement(MetaPathSensorValue + ".IV", true);

                msettings.SetElement(MetaDataDataPathB + "ValueMin" + ".DS", procvalmin.Item2);
                msettings.SetElement(MetaDataDataPathB + "ValueMin" + ".U", i18nManager.GetUnitId(procval.Item3));

                msettings.SetElement(MetaDataDataPathB + "ValueMax" + ".DS", procvalmax.Item2);
                msettings.SetElement(MetaDataDataPathB + "ValueMax" + ".U", i18nManager.GetUnitId(procval.Item3));

                // The range entries here are StartProcessValue and EndProcessValue, not B's
                // analyse range.
                msettings.SetElement(MetaDataDataPathB + "ValueRangeMin" + ".C", StartProcessValue);
                msettings.SetElement(MetaDataDataPathB + "ValueRangeMin" + ".U", i18nManager.GetUnitId(procval.Item3));
                msettings.SetElement(MetaDataDataPathB + "ValueRangeMax" + ".C", EndProcessValue);
                msettings.SetElement(MetaDataDataPathB + "ValueRangeMax" + ".U", i18nManager.GetUnitId(procval.Item3));
                msettings.SetElement(MetaDataDataPathB + "PointId" + ".C", PointId);

                msettings.SetElement(MetaDataDataPathB + "ChannelOK" + ".DS", _chNotOkBDSB);
                msettings.SetElement(MetaDataDataPathB + "ChannelOK" + ".I", true);
                msettings.SetElement(MetaDataDataPathB + "ChannelOK" + ".IV", true);

                // The unit comes from GetProcessUnit, which returns "" when no unit is chosen.
                if (!String.IsNullOrEmpty(procval.Item3))
                {
                    // The process unit is stored under PROCESS_UNIT plus the input number, for
                    // example "PROCESS_UNIT2". GetMeasureSettings reads it back from the same key.
                    // An empty unit key writes nothing.
                    container.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1).SetValue(String.Format("{0}{1}", PROCESS_UNIT, ChannelNo), procval.Item3);
                }
            }
            // One SetStatusMetaData call stores everything written to msettings since it was
            // fetched at the top.
            ProfileHelper.SetStatusMetaData(container, msettings);
        }
        #endregion

        /// <summary>
        /// Builds the channel-OK flags widget. The head flag shows the combined state. Flag 1 is
        /// bypass, flag 2 is the sensor state, and flag 3 is card health. Flags are numbered from
        /// 1, and the display order follows this numbering.
        /// </summary>
        private void AddSubChanOKWidget(BsonDocument bson, BlockDataSource CokBDSB, BlockDataSource SensorNokBDS, BlockDataSource CardHealthBDS, string suffix, 
                                                bool suffixInCOK = true)
        {
            // Supplies the BYPASS bit for the protection flag.
            var systemStateConst = new SystemStateConst();
            // Example: suffix A gives SubChanA's GUI path plus .Widgets.COKA; the widget lives
            // under sub-channel A's path for both suffixes.
            var path = SubChanA.MetaDataGuiPath + ".Widgets.COK" + suffix;

            // Registers a flags widget at this path with order CHANNELOK and the lblChannelOk
            // title key.
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, path, 1,
                GuiWidgetOrder.CHANNELOK, 
                "lblChannelOk", null, null, null, null);
            // With the suffix the title reads as channel OK plus "A" or "B". Without it the plain
            // title is used.
            if (suffixInCOK)
            {
                // TTP0 fills the suffix into the lblChannelOk_X title.
                bson.SetElement(path + ".Name.TT", "lblChannelOk_X");
                bson.SetElement(path + ".Name.TTP0", suffix);
            }
            else
            {
                bson.SetElement(path + ".Name.TT", "lblChannelOk");
            }
            // True shows the ChNotOk color and false the Ok color; each flag below uses the same
            // pair.
            bson.SetElement(path + ".HeadFlag.TrueColor.C", "ChNotOk");
            bson.SetElement(path + ".HeadFlag.FalseColor.C", "Ok");
            // The head flag's state is the CokBDSB parameter, which the callers fill with the full
            // not-OK source of the sub-channel.
            bson.SetElement(path + ".HeadFlag.State.DS", CokBDSB);

            // Flag numbers are kept as strings for the path builders; they rise from 1 to 3.
            var no = 1;
            var ss = no.ToString();

            // flag: Protection
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(ss) + ".TT", "lblProtection");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(ss) + ".C", "ChNotOk");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(ss) + ".C", "Ok");
            // The protection flag reads only the BYPASS bit of the system status.
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(ss) + ".DS", BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus x) => x._SystemStatus, (ushort)4, systemStateConst.BYPASS));

            // flag: Sensor Not Ok
            ss = (++no).ToString();
            // The sensor flag carries the A or B suffix in its name even when the widget title has
            // none.
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(ss) + ".TT", "lblSensor_X");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(ss) + ".TTP0", suffix);
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(ss) + ".C", "ChNotOk");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(ss) + ".C", "Ok");
            // SensorNokBDS carries the per-sensor bit source built by the caller from ChannelNo.
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(ss) + ".DS", SensorNokBDS);

            // flag: Card Health Ok
            ss = (++no).ToString();
            // The card health flag uses the source built from the card-wide error bits.
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(ss) + ".TT", "lblCardHealth");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(ss) + ".C", "ChNotOk");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(ss) + ".C", "Ok");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(ss) + ".DS", CardHealthBDS);
        }

        private static void WriteChannelStatusFields(string pathPrefix, BsonDocument bson, List<Tuple<string, BlockDataSource, string, BlockDataSource>> dataSources)
        {
            // The i-th tuple becomes field i: Item1 is the label, Item2 the value source, Item3
            // the unit and Item4 the validity source.
            int fieldNo = 1;//fields begin with 1
            // Field numbers start at 1 and rise by one per tuple; six tuples give fields 1 to 6.
            string ss = fieldNo.ToString();
            foreach (var ds in dataSources)
            {
                // Each field writes a label key, a value source, a validity source and a unit key
                // under its number.
                bson.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(ss) + ".TT", ds.Item1);
                bson.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(ss) + ".DS", ds.Item2);
                bson.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(ss) + ".DS", ds.Item4);
                bson.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(ss) + ".C", ds.Item3);
                // Advanced after each field, so the next tuple gets the next number.
                ss = (++fieldNo).ToString();
            }
        }

        /// <summary>
        /// One trend widget per sub-channel. Off sources and non-numeric sources are skipped.
        /// </summary>
        private void WriteChannelTrendWidgets(BsonDocument bson, IEnumerable<AbstractScalarSource> _dataSources, char index)
        {
            string pathPrefix = "";

            // All sources of one sub-channel share the Trend path plus the letter;
            // UpdateScalarSources puts at most one source into each list.
            foreach (var ds in _dataSources.Where(s => !(s is OffScalarSource)).OfType<NumericScalarSource>())
            {
                // Example: input 2, sub-channel B gives GUI.Channels.2.TimeDataWidgets.TrendB.
                pathPrefix = String.Format("GUI.Channels.{0}", ChannelNo) + ".TimeDataWidgets.Trend" + index.ToString();
                // The UI type name and version tell the display which widget kind to build.
                bson.SetElement(pathPrefix + ".UIType.Name.C", "Trend");
                bson.SetElement(pathPrefix + ".UIType.Version.C", 1);
                bson.SetElement(pathPrefix + ".UIPriority.C", 3);
                // The char is added as its code, so A gives 10 + 65 = 75 and B gives 76. That
                // keeps the A trend before the B trend.
                bson.SetElement(pathPrefix + ".UIOrder.C", 10 + index);
                // The title uses the source's display name id, which UpdateScalarSources switches
                // to the A/B-specific labels for two-sensor types.
                bson.SetElement(pathPrefix + ".Name.TT", ds.DisplayNameStringId);

                bson.SetElement(pathPrefix + ".UnitId.C", ds.UnitId);
                // The range comes from the scalar source, which UpdateRanges keeps equal to the
                // configured ranges.
                bson.SetElement(pathPrefix + ".ValueRangeMin.C", ds.RangeMin);
                bson.SetElement(pathPrefix + ".ValueRangeMax.C", ds.RangeMax);
                // Value, scale and offset are taken from the scalar source as they are.
                bson.SetElement(pathPrefix + ".Value.DS", ds.ValueSource);
                bson.SetElement(pathPrefix + ".Value.S", ds.Scale);
                bson.SetElement(pathPrefix + ".Value.O", ds.Offset);
                // Every trend value uses the fixed setting 100 for TD.
                bson.SetElement(pathPrefix + ".Value.TD", 100);
            }
        }

        private void WriteStatusManagerToContainer(AtgContainer configContainer)
        {
            // The block is fetched by address; only this input's two Internalstate entries are
            // written.
            var statusManager = configContainer.GetBlock<PelraVia.GeneratedCode.StatusManager>(_ba_StatusManager);

            // The Internalstate array is zero-based, so measurement channel n uses entry n-1.
            // Input 2, for example, writes entries 2 and 3. Expectationvalue 0 together with the
            // channel mask means any of the masked bits being set marks the channel not OK.
            statusManager.Internalstate[MeasureChannelNoA - 1].Expectationvalue = 0;
            statusManager.Internalstate[MeasureChannelNoA - 1].Internalstatusmask = (int)GetChannelNOkMask(MeasureChannelNoA);
            statusManager.Internalstate[MeasureChannelNoB - 1].Expectationvalue = 0;
            statusManager.Internalstate[MeasureChannelNoB - 1].Internalstatusmask = (int)GetChannelNOkMask(MeasureChannelNoB);

            // The sub-channels take the same mask as the status manager, so the display and the
            // device judge channel health from identical bits.
            SubChanA.MeasurementNotOkBlockDataSource = 
                BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus s) => s._SystemStatus, (ushort)4, 
                GetChannelNOkMask(MeasureChannelNoA));
            // The same mask, computed from the current sensors and input type, is used for B's
            // sub-channel source.
            SubChanB.MeasurementNotOkBlockDataSource = 
                BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus s) => s._SystemStatus, (ushort)4, 
                GetChannelNOkMask(MeasureChannelNoB));
        }

        /// <summary>
        /// Builds the status bits that count as "not OK" for one measurement channel. The card-wide
        /// error bits (software, hardware, not operational, temperature shutdown, bypass) are
        /// always set. The per-sensor bit is added only when the input is not OFF and the matching
        /// sensor is valid. Odd channel numbers (1, 3, 5, 7) check sensor A and even ones check
        /// sensor B, following the 2n-1 / 2n pairing. For example, channel 4 with a valid sensor B
        /// adds SENSOR_IDX4_NOK.
        /// </summary>
        public uint GetChannelNOkMask(int channelNo)
        {
            // Supplies the card-wide and per-sensor bit constants.
            var systemStateConst = new SystemStateConst();

            // Starts empty; the card-wide bits are added unconditionally below.
            uint result = 0u;

            result |= systemStateConst.SW_ERR;
            result |= systemStateConst.HW_ERR;
            result |= systemStateConst.STATUS_NOT_OPERATIONAL;
            result |= systemStateConst.TEMP_SHUTDOWN;
            result |= systemStateConst.BYPASS;

            // channelNo outside 1 to 8 adds no sensor bit, leaving only the card-wide bits.
            switch (channelNo)
            {
                // Measurement channel 1 belongs to input 1, whose A side this instance holds only
                // when ChannelNo is 1.
                case 1:
                    if (CheckCOK(SelectedSensorA))
                    {
                        result |= systemStateConst.SENSOR_IDX1_NOK;
                    }
                    break;

                // Even channel numbers test sensor B.
                case 2:
                    if (CheckCOK(SelectedSensorB))
                    {
                        result |= systemStateConst.SENSOR_IDX2_NOK;
                    }
                    break;

                case 3:
                    if (CheckCOK(SelectedSensorA))
                    {
                        result |= systemStateConst.SENSOR_IDX3_NOK;
                    }
                    break;

                case 4:
                    if (CheckCOK(SelectedSensorB))
                    {
                        result |= systemStateConst.SENSOR_IDX4_NOK;
                    }
                    break;

                case 5:
                    if (CheckCOK(SelectedSensorA))
                    {
                        result |= systemStateConst.SENSOR_IDX5_NOK;
                    }
                    break;

                case 6:
                    if (CheckCOK(SelectedSensorB))
                    {
                        result |= systemStateConst.SENSOR_IDX6_NOK;
                    }
                    break;

                case 7:
                    if (CheckCOK(SelectedSensorA))
                    {
                        result |= systemStateConst.SENSOR_IDX7_NOK;
                    }
                    break;

                case 8:
                    if (CheckCOK(SelectedSensorB))
                    {
                        result |= systemStateConst.SENSOR_IDX8_NOK;
                    }
                    break;
            }

            // Example: channel 3 with input type OFF returns only the five card-wide bits.
            return result;
        }

        /// <summary>
        /// A sensor bit only counts while the input is switched on. An OFF input therefore never
        /// reports a sensor fault, even if a sensor object is still selected.
        /// </summary>
        private bool CheckCOK(TemperatureSensor sensor)
        {
            // OFF is tested first, before the sensor is looked at.
            if (Inputtype == InputType.OFF)
            {
                return false;
            }

            // A null sensor also returns false here.
            return CheckSensorValid(sensor);
        }

        /// <summary>
        /// Stores point id, type and sensor names, switches the input to OFF or forces A off where
        /// the sensors require it, and only then writes the sensor block.
        /// </summary>
        private void SetSensorSettings(AtgContainer configContainer)
        {
            // Fetches the status metadata; it is stored back after the first writes and again
            // after every later correction.
            var msettings = ProfileHelper.GetStatusMetaData(configContainer);
            // The point id is stored under "PointId" plus the input number, for example "PointId3"
            // for input 3. GetSensorSettings reads the same key.
            configContainer.GetBlock<BasisInfo>(_ba_basisInfo).SetValue("PointId" + ChannelNo.ToString(), PointId);
            // The type is stored as its int value; GetSensorSettings casts it back and uses OFF
            // when the key is missing.
            msettings.SetElement(String.Format(SELECTED_PRESET_INPUTTYPE_NEW, ChannelNo),
                (int)Inputtype);
            // Both sensors are dereferenced without a null check, so each side must hold a sensor,
            // at least the Off one, before a write.
            msettings.SetElement(String.Format(SELECTED_SENSOR_A_NEW, ChannelNo),
                SelectedSensorA.Name);
            msettings.SetElement(String.Format(SELECTED_SENSOR_A_GUID_NEW, ChannelNo),
                SelectedSensorA.ID.ToString());
            // B's name and GUID are stored the same way as A's.
            msettings.SetElement(String.Format(SELECTED_SENSOR_B_NEW, ChannelNo),
                SelectedSensorB.Name);
            msettings.SetElement(String.Format(SELECTED_SENSOR_B_GUID_NEW, ChannelNo),
                SelectedSensorB.ID.ToString());
            // First store, before any correction; later branches update the same document and
            // store it again.
            ProfileHelper.SetStatusMetaData(configContainer, msettings);

            // An OFF input writes only the type and sensor names to metadata and leaves the device
            // blocks untouched.
            if (Inputtype != InputType.OFF)
            {
                // If neither sensor is valid, the input is switched to OFF and both sensors are
                // replaced by the Off component. The metadata is then written again, because the
                // first SetStatusMetaData above stored the previous type and sensors.
                if (!CheckSensorValid(SelectedSensorA) && !CheckSensorValid(SelectedSensorB))
                {
                    // Setting Inputtype here goes through its setter. That reselects sensors from
                    // the new filters before they are overwritten just below.
                    Inputtype = InputType.OFF;
                    // The corrected type overwrites the key written above in the same document.
                    msettings.SetElement(String.Format(SELECTED_PRESET_INPUTTYPE_NEW, ChannelNo),
                        (int)Inputtype);

                    // After the switch to OFF, SensorFilterA matches only the Off sensor, and
                    // GetComponent is asked for that kind.
                    SelectedSensorA = _componentDatabase.GetComponent<TemperatureSensorOff>(SensorFilterA).FirstOrDefault();
                    msettings.SetElement(String.Format(SELECTED_SENSOR_A_NEW, ChannelNo),
                        SelectedSensorA.Name);
                    msettings.SetElement(String.Format(SELECTED_SENSOR_A_GUID_NEW, ChannelNo),
                        SelectedSensorA.ID.ToString());

                    // B gets the Off sensor the same way, and its name and GUID replace the
                    // earlier entries.
                    SelectedSensorB = _componentDatabase.GetComponent<TemperatureSensorOff>(SensorFilterB).FirstOrDefault();
                    msettings.SetElement(String.Format(SELECTED_SENSOR_B_NEW, ChannelNo),
                        SelectedSensorB.Name);
                    msettings.SetElement(String.Format(SELECTED_SENSOR_B_GUID_NEW, ChannelNo),
                        SelectedSensorB.ID.ToString());

                    // Stores the metadata holding OFF and the two Off sensors.
                    ProfileHelper.SetStatusMetaData(configContainer, msettings);

                    // Returning here skips the sensor block, so an input switched to OFF at this
                    // point writes no sensor block.
                    return;
                }

                // RTD and process inputs use only sub-channel B. A is always forced to the Off
                // sensor so that it cannot feed a measurement.
                if (Inputtype == InputType.RTD || Inputtype == InputType.PROCESS)
                {
                    // For RTD and PROCESS the filter for A is null, and GetComponent is asked only
                    // for the Off sensor kind.
                    SelectedSensorA = _componentDatabase.GetComponent<TemperatureSensorOff>(SensorFilterA).FirstOrDefault();
                    msettings.SetElement(String.Format(SELECTED_SENSOR_A_NEW, ChannelNo),
                        SelectedSensorA.Name);
                    msettings.SetElement(String.Format(SELECTED_SENSOR_A_GUID_NEW, ChannelNo),
                        SelectedSensorA.ID.ToString());

                    // For RTD or process, an invalid B means nothing is left to measure, so the
                    // input falls back to OFF as in the case above.
                    if (!CheckSensorValid(SelectedSensorB))
                    {
                        // Goes through the setter, which reselects sensors from the OFF filters
                        // before B is set explicitly below.
                        Inputtype = InputType.OFF;
                        msettings.SetElement(String.Format(SELECTED_PRESET_INPUTTYPE_NEW, ChannelNo),
                            (int)Inputtype);
                        // A already holds the Off sensor from above, so only B is replaced here.
                        SelectedSensorB = _componentDatabase.GetComponent<TemperatureSensorOff>(SensorFilterB).FirstOrDefault();
                        msettings.SetElement(String.Format(SELECTED_SENSOR_B_NEW, ChannelNo),
                            SelectedSensorB.Name);
                        msettings.SetElement(String.Format(SELECTED_SENSOR_B_GUID_NEW, ChannelNo),
                            SelectedSensorB.ID.ToString());

                        ProfileHelper.SetStatusMetaData(configContainer, msettings);

                        // As in the first fallback, no sensor block is written for an input turned
                        // off here.
                        return;
                    }
                }

                // The metadata is written once more because sensor A may have been replaced just
                // above.
                ProfileHelper.SetStatusMetaData(configContainer, msettings);

                // The sensor block at the input address, sub-index 0, carries the Id, the
                // measurement type and both sub-channel parameter sets.
                var sensor = configContainer.GetBlock<SensorTempProcess>(_ba_input);

                // ReadFromContainer checks this Id against ChannelNo, so both sides must keep
                // using the input number.
                sensor.Id = ChannelNo;
                // The measurement type follows the sensors as the steps above left them;
                // GetSensorSettings recomputes it on load and compares.
                sensor.Meastype = GetMeasType();

                //Input-Channel A Setting
                if (CheckSensorValid(SelectedSensorA))
                {
                    //setting for physical source A
                    sensor.Subchanparaa.Inputgain = (SensorPGA)(SelectedSensorA.PGA);
                    // Supply comes from GetIDAC, so RTD sensors set their own excitation current
                    // and every other kind gets UA_0.
                    sensor.Subchanparaa.Supply = GetIDAC(SelectedSensorA);
                    // The check method, zero hysteresis and the voltage limits written here are
                    // verified one for one when the profile is read back. Changing any of them
                    // requires the same change in GetSensorSettings.
                    sensor.Subchanparaa.Sensorok.Checkmethod = PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE;
                    sensor.Subchanparaa.Sensorok.Hysteresis = 0;
                    // The sensor-OK window is the selected sensor's voltage limits, the same
                    // limits the measurement blocks use.
                    sensor.Subchanparaa.Sensorok.Min = SelectedSensorA.MinVoltage;
                    sensor.Subchanparaa.Sensorok.Max = SelectedSensorA.MaxVoltage;
                }
                //Input-Channel B Setting
                if (CheckSensorValid(SelectedSensorB))
                {
                    //setting for physical source B
                    sensor.Subchanparab.Inputgain = (SensorPGA)(SelectedSensorB.PGA);
                    // B's parameters mirror A's, taken from sensor B.
                    sensor.Subchanparab.Supply = GetIDAC(SelectedSensorB);
                    sensor.Subchanparab.Sensorok.Checkmethod = PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE;
                    sensor.Subchanparab.Sensorok.Hysteresis = 0;
                    // B's window is sensor B's voltage limits.
                    sensor.Subchanparab.Sensorok.Min = SelectedSensorB.MinVoltage;
                    sensor.Subchanparab.Sensorok.Max = SelectedSensorB.MaxVoltage;
                }
            }
        }

        /// <summary>
        /// The order of these checks decides the result and must be kept. A thermocouple on A with
        /// no valid B gives TC_TC_INTERNAL. A thermocouple on B with no valid A gives
        /// TC_TC_EXTERNAL. Only then are two thermocouples treated as a pair. The RTD mode picks 3-
        /// or 4-wire. Modes up to 2 give TC_RTD only when the input type asks for it and A is a
        /// valid thermocouple; otherwise they give RTD_2W. Anything unmatched falls back to TC_TC.
        /// </summary>
        private MeasType GetMeasType()
        {
            // Example: a thermocouple on A and the Off sensor on B return TC_A here, before the
            // pair check is reached.
            if (!CheckSensorValid(SelectedSensorB) && SelectedSensorA is ThermocoupleSensor)
            {
                return MeasType.TC_A;
            }
            // The mirror case: no valid A and a thermocouple on B give TC_B.
            if (!CheckSensorValid(SelectedSensorA) && SelectedSensorB is ThermocoupleSensor)
            {
                return MeasType.TC_B;
            }
            // Reached only when both sides hold a sensor or neither side is a thermocouple.
            if (SelectedSensorA is ThermocoupleSensor && SelectedSensorB is ThermocoupleSensor)
            {
                return MeasType.TC_TC;
            }
            // B is an RTD and the three thermocouple checks above did not match.
            if (SelectedSensorB is RTDSensor)
            {
                var rtd = SelectedSensorB as RTDSensor;
                // Mode 3 and mode 4 pick the wire count directly, without looking at A or the
                // input type.
                switch (rtd.Mode)
                {
                    case 3:
                        return MeasType.RTD_3WIRE;
                    case 4:
                        return MeasType.RTD_4WIRE;
                }
                // Any RTD mode other than 3 or 4 that is 2 or below lands here. A mode above 4
                // falls through to the process-input checks and then to the TC_TC fallback.
                if (rtd.Mode <= 2)
                {
                    // Example: type TC_RTD, a thermocouple on A and a mode-2 RTD on B give
                    // TC_RTD_2WIRE; the same sensors with type RTD give RTD_2WIRE.
                    if (Inputtype == InputType.TC_RTD && CheckSensorValid(SelectedSensorA) && SelectedSensorA is ThermocoupleSensor)
                    {
                        return MeasType.TC_RTD_2WIRE;
                    }
                    else
                    {
                        // The single-RTD result for modes up to 2.
                        return MeasType.RTD_2WIRE;
                    }
                }
            }
            // Process input kinds are checked only after the RTD branch, in the order listed.
            if (SelectedSensorB is U0_1VoltageProcessInput)
            {
                return MeasType.VOLT_0_10;
            }
            // Both voltage input kinds return VOLT_0_10.
            if (SelectedSensorB is U0_10VoltageProcessInput)
            {
                return MeasType.VOLT_0_10;
            }
            // Current inputs map one to one: 0–20 and 4–20.
            if (SelectedSensorB is I0_20CurrentProcessInput)
            {
                return MeasType.AMPERE_0_20;
            }
            if (SelectedSensorB is I4_20CurrentProcessInput)
            {
                return MeasType.AMPERE_4_20;
            }
            // This is reached when neither sensor matches a known kind, including both sensors
            // being Off. ReadFromContainer compares this value against the stored Meastype, so the
            // fallback must stay the same on write and read.
            return MeasType.TC_TC;
        }

        /// <summary>
        /// Null and the Off sensor both count as no sensor; every write, read and display branch
        /// here keys on this test.
        /// </summary>
        private bool CheckSensorValid(TemperatureSensor sensor)
        {
            // Example: a TemperatureSensorOff instance returns false, as does null; any other
            // sensor returns true.
            return (sensor != null) && !(sensor is TemperatureSensorOff);
        }

        /// <summary>
        /// Only RTD sensors get an excitation current from their IDAC setting. Every other sensor
        /// kind gets UA_0.
        /// </summary>
        private IdacCurrentSetting GetIDAC(TemperatureSensor sensor)
        {
            // The test is by type, so every RTD subclass gets its own IDAC value.
            var rtd = sensor as RTDSensor;
            if (rtd != null)
            {
                // The RTD's IDAC number is cast straight to IdacCurrentSetting, so it selects the
                // enum member with that value.
                return (IdacCurrentSetting)(rtd.IDAC);
            }
            // The read-back check compares Supply against this same function, so both sides always
            // agree on non-RTD sensors.
            return IdacCurrentSetting.UA_0;
        }

        /// <summary>
        /// Fetches only the measurement blocks the input type uses and passes them to the three Set
        /// methods; blocks of other types are left in the container as they are.
        /// </summary>
        private void SetMeasureSettings(AtgContainer configContainer)
        {
            MeasureTempTC tca = null;
            MeasureTempTC tcb = null;
            MeasureTempRTD rtdb = null;
            MeasureProcess measureProcess = null;

            // Chooses the block kinds from Inputtype, as corrected by SetSensorSettings just
            // before.
            switch (Inputtype)
            {
                case InputType.TC_TC:
                    // A measurement block is fetched and written only for a valid sensor. A null
                    // block makes the matching Set method do nothing.
                    tca = CheckSensorValid(SelectedSensorA) ? configContainer.GetBlock<MeasureTempTC>(_ba_measurea) : null;
                    tcb = CheckSensorValid(SelectedSensorB) ? configContainer.GetBlock<MeasureTempTC>(_ba_measureb) : null;
                    break;
                // TC_RTD pairs a TC block for A with an RTD block for B at the same address B uses
                // in TC_TC.
                case InputType.TC_RTD:
                    tca = CheckSensorValid(SelectedSensorA) ? configContainer.GetBlock<MeasureTempTC>(_ba_measurea) : null;
                    rtdb = CheckSensorValid(SelectedSensorB) ? configContainer.GetBlock<MeasureTempRTD>(_ba_measureb) : null;
                    break;
                // RTD writes only B; A's measurement block is not fetched.
                case InputType.RTD:
                    rtdb = CheckSensorValid(SelectedSensorB) ? configContainer.GetBlock<MeasureTempRTD>(_ba_measureb) : null;
                    break;
                case InputType.PROCESS:
                    // Process inputs use block 3, sub-index 6 of measurement channel B, not the
                    // temperature block at sub-index 1.
                    measureProcess = CheckSensorValid(SelectedSensorB) ? configContainer.GetBlock<MeasureProcess>(_ba_ProcessValueB) : null;
                    break;
                case InputType.OFF:
                    break;
            }

            // All three Set methods are always called; each one returns at once for a null block.
            SetMeasurementTCSettings(tca, tcb);
            // rtdb is set only for TC_RTD and RTD.
            SetMeasurementRTDSettings(rtdb);
            // measureProcess is set only for PROCESS with a valid sensor B.
            SetMeasurementProcessSettings(measureProcess);
        }

        private void SetMeasurementTCSettings(MeasureTempTC tca, MeasureTempTC tcb)
        {
            // Skipped when A holds no valid sensor or the type is not TC_TC or TC_RTD.
            if (tca != null)
            {
                // The Datasource links the measurement to physical source A of this input's sensor
                // block.
                tca.Datasource = _ba_inputA;
                // SensorType is cast to the device's sensor type enum; GetMeasurementTCSettings
                // compares it back as an int.
                tca.Datasourcetype = (TempProcessSensorType)SelectedSensorA.SensorType;
                tca.Voltagerange.Checkmethod = PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE;
                tca.Voltagerange.Hysteresis = 0.0f;
                tca.Voltagerange.Min = SelectedSensorA.MinVoltage;
                tca.Voltagerange.Max = SelectedSensorA.MaxVoltage;
                // The offset is written only here; it does not go through UpdateRanges or the
                // sub-channel.
                tca.Temperatureoffset = TempoffsetA;
                // All measurement blocks point their min/max reset at the shared function address
                // from TempProcDigitalInViewModel. The read-back check requires that same address.
                tca.Resetminmax = TempProcDigitalInViewModel._ba_FunctionResetMaxTemp;
                // DEFAULT_DELTA_TEMP (25) and DEFAULT_BURNOUT_COUNTER (5) are written on every
                // save and required on every load. A profile holding other values fails to load
                // unless checks are inactive.
                tca.Deltatemp = DEFAULT_DELTA_TEMP;
                tca.Burnoutcounter = DEFAULT_BURNOUT_COUNTER;
                // The measuring range is the edited analyse range, not the sensor's own limits.
                tca.Startvaluemeasuringrange = MinrangeA;
                tca.Endvaluemeasuringrange = MaxrangeA;
            }
            if (tcb != null)
            {
                // B's block points at physical source B and takes B's sensor, offset and range.
                tcb.Datasource = _ba_inputB;
                tcb.Datasourcetype = (TempProcessSensorType)SelectedSensorB.SensorType;
                tcb.Voltagerange.Checkmethod = PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE;
                tcb.Voltagerange.Hysteresis = 0.0f;
                tcb.Voltagerange.Min = SelectedSensorB.MinVoltage;
                tcb.Voltagerange.Max = SelectedSensorB.MaxVoltage;
                // B's offset is TempoffsetB, the same field the RTD block uses.
                tcb.Temperatureoffset = TempoffsetB;
                tcb.Resetminmax = TempProcDigitalInViewModel._ba_FunctionResetMaxTemp;
                tcb.Deltatemp = DEFAULT_DELTA_TEMP;
                tcb.Burnoutcounter = DEFAULT_BURNOUT_COUNTER;
                // B's measuring range is MinrangeB to MaxrangeB.
                tcb.Startvaluemeasuringrange = MinrangeB;
                tcb.Endvaluemeasuringrange = MaxrangeB;
            }
        }

        /// <summary>
        /// RTD blocks get no burnout counter. Their read-back check likewise does not test one.
        /// </summary>
        private void SetMeasurementRTDSettings(MeasureTempRTD rtdb)
        {
            if (rtdb != null)
            {
                // The RTD block is always sub-channel B's, linked to physical source B.
                rtdb.Datasource = _ba_inputB;
                rtdb.Datasourcetype = (TempProcessSensorType)SelectedSensorB.SensorType;
                rtdb.Voltagerange.Checkmethod = PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE;
                rtdb.Voltagerange.Hysteresis = 0.0f;
                rtdb.Voltagerange.Min = SelectedSensorB.MinVoltage;
                rtdb.Voltagerange.Max = SelectedSensorB.MaxVoltage;
                rtdb.Temperatureoffset = TempoffsetB;
                rtdb.Resetminmax = TempProcDigitalInViewModel._ba_FunctionResetMaxTemp;
                rtdb.Deltatemp = DEFAULT_DELTA_TEMP;
                // The measuring range is B's analyse range, as for a TC block on B.
                rtdb.Startvaluemeasuringrange = MinrangeB;
                rtdb.Endvaluemeasuringrange = MaxrangeB;
            }
        }

        private void SetMeasurementProcessSettings(MeasureProcess measureProcess)
        {
            if (measureProcess != null)
            {
                // The process block reads physical source B.
                measureProcess.Datasource = _ba_inputB;
                measureProcess.Voltagerange.Checkmethod = PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE;
                measureProcess.Voltagerange.Hysteresis = 0.0f;
                measureProcess.Voltagerange.Min = SelectedSensorB.MinVoltage;
                measureProcess.Voltagerange.Max = SelectedSensorB.MaxVoltage;
                // Process blocks share the same reset address as the temperature blocks.
                measureProcess.Resetminmax = TempProcDigitalInViewModel._ba_FunctionResetMaxTemp;
                // Zero point and gain factor are written as edited; GetMeasurementProcessSettings
                // reads them back without a check.
                measureProcess.Zeropoint = ZeroPoint;
                measureProcess.Gainfactor = GainFactor;
                // The process value comes from a two-point table. Entry 0 pairs MinrangeB with
                // StartProcessValue and entry 1 pairs MaxrangeB with EndProcessValue. For example,
                // 0/10 paired with 0/100 puts the range ends at 0 and 100. Loading rejects any
                // table that is not enabled or does not have exactly 2 entries.
                measureProcess.Lin.Isenabled = true;
                measureProcess.Lin.Noftablesentries = 2;
                measureProcess.Lin.Linentry[0].Valuevoltage = MinrangeB;
                measureProcess.Lin.Linentry[0].Valuedisplacement = StartProcessValue;
                measureProcess.Lin.Linentry[1].Valuevoltage = MaxrangeB;
                measureProcess.Lin.Linentry[1].Valuedisplacement = EndProcessValue;
            }
        }

        /// <summary>
        /// Sensors are restored before the measurement blocks. The block checks compare against the
        /// selected sensors' types and voltages.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            // Restores type and sensors, and throws on any sensor block mismatch unless checks are
            // inactive.
            GetSensorSettings(configContainer);
            // Restores ranges, offsets, process values and unit from the measurement blocks and
            // the metadata.
            GetMeasureSettings(configContainer);
            // UpdateRanges runs once more, so the scalar sources reflect the final loaded ranges
            // and unit even when no range setter ran, as for an OFF input.
            UpdateRanges();

            // The values just read become the new baseline, so a freshly loaded profile reports
            // HasChanges false.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Reads point id, type and both sensors, and checks the sensor block against what
        /// SetSensorSettings would write for them.
        /// </summary>
        private void GetSensorSettings(AtgContainer configContainer)
        {
            // The same metadata block that SetSensorSettings writes the point id to.
            var basicInfo = configContainer.GetBlock<BasisInfo>(_ba_basisInfo);
            // The status metadata holds the type and sensor keys written by SetSensorSettings.
            var msettings = ProfileHelper.GetStatusMetaData(configContainer);
            // A missing PointId entry loads as an empty string.
            PointId = basicInfo.PathExist("PointId" + ChannelNo.ToString()) ? basicInfo.GetValue<string>("PointId" + ChannelNo.ToString()) : "";
            // Profiles without a stored input type load as OFF. In that case no sensor or
            // measurement block is read.
            Inputtype = (InputType)msettings.GetElementValueOrFallback(String.Format(SELECTED_PRESET_INPUTTYPE_NEW, ChannelNo), (int)InputType.OFF);
            // For OFF, the point id and type are all that is restored; the sensors keep what the
            // Inputtype setter selected.
            if (Inputtype != InputType.OFF)
            {
                // The sensor block's Id must equal this input's number. A block written for
                // another input makes loading fail instead of being applied to the wrong channel.
                var sensor = configContainer.GetBlock<SensorTempProcess>(_ba_input);
                if (sensor.Id != ChannelNo)
                {
                    throw new ProfileConstandException("sensor.Id");
                }
                // Setting the stored sensors after the type replaces whatever the Inputtype setter
                // picked from the filters, and each setter resets its ranges from the sensor.
                SelectedSensorA = GetSelectedSensor(msettings, SELECTED_SENSOR_A_GUID_NEW, 
                    SELECTED_SENSOR_A_NEW, ChannelNo);
                // B is looked up the same way as A.
                SelectedSensorB = GetSelectedSensor(msettings, SELECTED_SENSOR_B_GUID_NEW, 
                    SELECTED_SENSOR_B_NEW, ChannelNo);

                // The stored measurement type must match what the selected sensors imply. When
                // ProfileHelper.checkInactive() is true, this and all following consistency checks
                // are skipped and the stored values are taken as they are.
                if (!ProfileHelper.checkInactive() && sensor.Meastype != GetMeasType())
                {
                    throw new ProfileConstandException("sensor.MeasType");
                }
                // A real sensor A is compared field by field with the block; a null or Off A skips
                // all of these checks.
                if (CheckSensorValid(SelectedSensorA) && !ProfileHelper.checkInactive())
                {
                    // Each check mirrors a value SetSensorSettings writes for a valid sensor A;
                    // the first mismatch throws with the field's path as its argument.
                    if ((int)sensor.Subchanparaa.Inputgain != SelectedSensorA.PGA)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Inputgain");
                    }
                    // Supply is compared with GetIDAC of the loaded sensor, the same function the
                    // write used.
                    if (sensor.Subchanparaa.Supply != GetIDAC(SelectedSensorA))
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Supply");
                    }
                    if (sensor.Subchanparaa.Sensorok.Checkmethod != PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Sensorok.Checkmethod");
                    }
                    if (sensor.Subchanparaa.Sensorok.Hysteresis != 0f)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Sensorok.Hysteresis");
                    }
                    // The window limits must equal the sensor's voltage limits exactly, as floats.
                    if (sensor.Subchanparaa.Sensorok.Min != SelectedSensorA.MinVoltage)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Sensorok.Min");
                    }
                    if (sensor.Subchanparaa.Sensorok.Max != SelectedSensorA.MaxVoltage)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Sensorok.Max");
                    }
                }
                // The same checks for B, against sensor B.
                if (CheckSensorValid(SelectedSensorB) && !ProfileHelper.checkInactive())
                {
                    if ((int)sensor.Subchanparab.Inputgain != SelectedSensorB.PGA)
                    {
                        throw new ProfileConstandException("sensor.Subchanparab.Inputgain");
                    }
                    if (sensor.Subchanparab.Supply != GetIDAC(SelectedSensorB))
                    {
                        throw new ProfileConstandException("sensor.Subchanparab.Supply");
                    }
                    if (sensor.Subchanparab.Sensorok.Checkmethod != PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE)
                    {
                        throw new ProfileConstandException("sensor.Subchanparab.Sensorok.Checkmethod");
                    }
                    if (sensor.Subchanparab.Sensorok.Hysteresis != 0f)
                    {
                        throw new ProfileConstandException("sensor.Subchanparab.Sensorok.Hysteresis");
                    }
                    if (sensor.Subchanparab.Sensorok.Min != SelectedSensorB.MinVoltage)
                    {
                        throw new ProfileConstandException("sensor.Subchanparab.Sensorok.Min");
                    }
                    if (sensor.Subchanparab.Sensorok.Max != SelectedSensorB.MaxVoltage)
                    {
                        throw new ProfileConstandException("sensor.Subchanparab.Sensorok.Max");
                    }
                }
            }
        }

        /// <summary>
        /// Looks up one stored sensor of this input; the last parameter fills the {0} of the key
        /// formats.
        /// </summary>
        private TemperatureSensor GetSelectedSensor(BsonDocument bsondoc, string id, string name, byte MeasureChannelNo)
        {
            // Stays null when a GUID is found, so that lookup goes by GUID alone.
            string _name = null;
            // The GUID is the primary key for finding the sensor. The stored name is looked up
            // only when no GUID was stored, which gives Guid.Empty. If neither finds a component,
            // the Off sensor is used, so callers never get null here as long as the database holds
            // an Off sensor.
            var sensorGuid = Guid.Parse(bsondoc.GetElementValueOrFallback(String.Format(id, MeasureChannelNo), Guid.Empty.ToString()));
            // The name is read only when no GUID was stored for this input.
            if (sensorGuid == Guid.Empty)
            {
                _name = bsondoc.GetElementValueOrFallback<string>(String.Format(name, MeasureChannelNo), null);
            }
            // One call serves both paths: a GUID with no name, or no GUID with the stored name.
            var sensor = _componentDatabase.GetComponent<TemperatureSensor>(sensorGuid, _name);
            // A lookup that finds nothing falls back to the Off sensor.
            if (sensor == null)
            {
                sensor = _componentDatabase.GetComponent<TemperatureSensor>((x) => x is TemperatureSensorOff).FirstOrDefault();
            }
            // Returns the found sensor, or the Off one.
            return sensor;
        }

        /// <summary>
        /// Reads the measurement blocks of the loaded type, then the optional process unit from
        /// BasisInfo.
        /// </summary>
        private void GetMeasureSettings(AtgContainer configContainer)
        {
            // Blocks not used by the type stay null, and their Get methods do nothing.
            MeasureTempTC tca = null, tcb = null;
            MeasureTempRTD rtdb = null;
            MeasureProcess measureProcess = null;

            // Blocks are read by type without checking the sensor's validity. Blocks marked
            // NO_SENSOR are then skipped by the Get methods.
            switch (Inputtype)
            {
                case InputType.TC_TC:
                    // Unlike the write, the blocks are fetched whatever the sensors are; validity
                    // is tested inside the Get methods through the block's own sensor type.
                    tca = configContainer.GetBlock<MeasureTempTC>(_ba_measurea);
                    tcb = configContainer.GetBlock<MeasureTempTC>(_ba_measureb);
                    break;
                case InputType.TC_RTD:
                    tca = configContainer.GetBlock<MeasureTempTC>(_ba_measurea);
                    rtdb = configContainer.GetBlock<MeasureTempRTD>(_ba_measureb);
                    break;
                case InputType.RTD:
                    rtdb = configContainer.GetBlock<MeasureTempRTD>(_ba_measureb);
                    break;
                case InputType.PROCESS:
                    measureProcess = configContainer.GetBlock<MeasureProcess>(_ba_ProcessValueB);
                    break;
                case InputType.OFF:
                    break;
            }

            // All three Get methods are called; each returns at once for a null block.
            GetMeasurementTCSettings(tca, tcb);
            GetMeasurementRTDSettings(rtdb);
            GetMeasurementProcessSettings(measureProcess);


            // The same metadata block and key as the write in WriteMetadataToContainer.
            BasisInfo bInfo = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            // The process unit is optional in the profile. When the key is missing, the current
            // ProcessUnit is kept. An unknown key gives null, which UpdateRanges turns into
            // unit_none.
            if (bInfo.PathExist(String.Format("{0}{1}", PROCESS_UNIT, ChannelNo)))
            {
                // The stored key is compared with each UnitKey by Equals, and the first match is
                // taken.
                ProcessUnit = TheUnits.FirstOrDefault(u => u.UnitKey.Equals(
                    bInfo.GetValue<string>(String.Format("{0}{1}", PROCESS_UNIT, ChannelNo))));
            }
        }

        private void GetMeasurementTCSettings(MeasureTempTC tca, MeasureTempTC tcb)
        {
            // A block whose sensor type is NO_SENSOR is ignored completely, and the current ranges
            // and offset are kept.
            if (tca != null && tca.Datasourcetype != TempProcessSensorType.NO_SENSOR)
            {
				// With checks inactive the values below are taken without any comparison.
				if (!ProfileHelper.checkInactive())
				{
					// The Datasource must point at physical source A of this input, so a block
					// linked to another input is rejected.
					if (tca.Datasource != _ba_inputA)
					{
						throw new ProfileConstandException("tca.Datasource");
					}
					// The block's sensor type must match the sensor restored from the metadata.
					if ((int)tca.Datasourcetype != SelectedSensorA.SensorType)
					{
						throw new ProfileConstandException("tca.Datasourcetype");
					}
					if (tca.Voltagerange.Checkmethod != PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE)
					{
						throw new ProfileConstandException("tca.Voltagerange.Checkmethod");
					}
					if (tca.Voltagerange.Hysteresis != 0f)
					{
						throw new ProfileConstandException("tca.Voltagerange.Hysteresis");
					}
					// Voltage limits must equal the restored sensor's limits exactly.
					if (tca.Voltagerange.Min != SelectedSensorA.MinVoltage)
					{
						throw new ProfileConstandException("tca.Voltagerange.Min");
					}
					if (tca.Voltagerange.Max != SelectedSensorA.MaxVoltage)
					{
						throw new ProfileConstandException("tca.Voltagerange.Max");
					}
					// The reset address must be the shared reset-max function address.
					if (tca.Resetminmax != TempProcDigitalInViewModel._ba_FunctionResetMaxTemp)
					{
						throw new ProfileConstandException("tca.Resetminmax");
					}
					// Delta temperature and burnout counter must equal the constants written on
					// every save.
					if (tca.Deltatemp != DEFAULT_DELTA_TEMP)
					{
						throw new ProfileConstandException("tca.Deltatemp");
					}
					if (tca.Burnoutcounter != DEFAULT_BURNOUT_COUNTER)
					{
						throw new ProfileConstandException("tca.Burnoutcounter");
					}
				}
                // The setters push the loaded ranges into SubChanA and the scalar sources.
                MinrangeA = tca.Startvaluemeasuringrange;
                MaxrangeA = tca.Endvaluemeasuringrange;
                // The offset is taken from the block as stored.
                TempoffsetA = tca.Temperatureoffset;
            }

            // The same rule as A: a NO_SENSOR block on B is ignored.
            if (tcb != null && tcb.Datasourcetype != TempProcessSensorType.NO_SENSOR)
            {
				if (!ProfileHelper.checkInactive())
				{
					// B's block must point at physical source B.
					if (tcb.Datasource != _ba_inputB)
					{
						throw new ProfileConstandException("tcb.Datasource");
					}
					if ((int)tcb.Datasourcetype != SelectedSensorB.SensorType)
					{
						throw new ProfileConstandException("tcb.Datasourcetype");
					}
					if (tcb.Voltagerange.Checkmethod != PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE)
					{
						throw new ProfileConstandException("tcb.Voltagerange.Checkmethod");
					}
					if (tcb.Voltagerange.Hysteresis != 0f)
					{
						throw new ProfileConstandException("tcb.Voltagerange.Hysteresis");
					}
					if (tcb.Voltagerange.Min != SelectedSensorB.MinVoltage)
					{
						throw new ProfileConstandException("tcb.Voltagerange.Min");
					}
					if (tcb.Voltagerange.Max != SelectedSensorB.MaxVoltage)
					{
						throw new ProfileConstandException("tcb.Voltagerange.Max");
					}
					if (tcb.Resetminmax != TempProcDigitalInViewModel._ba_FunctionResetMaxTemp)
					{
						throw new ProfileConstandException("tcb.Resetminmax");
					}
					if (tcb.Deltatemp != DEFAULT_DELTA_TEMP)
					{
						throw new ProfileConstandException("tcb.Deltatemp");
					}
					if (tcb.Burnoutcounter != DEFAULT_BURNOUT_COUNTER)
					{
						throw new ProfileConstandException("tcb.Burnoutcounter");
					}
				}
                // B's ranges and offset come from the TC block.
                MinrangeB = tcb.Startvaluemeasuringrange;
                MaxrangeB = tcb.Endvaluemeasuringrange;
                TempoffsetB = tcb.Temperatureoffset;
            }
        }

        /// <summary>
        /// Reads B's RTD block, with the same checks as a TC block except the burnout counter.
        /// </summary>
        private void GetMeasurementRTDSettings(MeasureTempRTD rtdb)
        {
            // A NO_SENSOR block is skipped, as for TC blocks.
            if (rtdb != null && rtdb.Datasourcetype != TempProcessSensorType.NO_SENSOR)
            {
				// With checks inactive the values are taken as stored.
				if (!ProfileHelper.checkInactive())
				{
					if (rtdb.Datasource != _ba_inputB)
					{
						throw new ProfileConstandException("rtdb.Datasource");
					}
					if ((int)rtdb.Datasourcetype != SelectedSensorB.SensorType)
					{
						throw new ProfileConstandException("rtdb.Datasourcetype");
					}
					if (rtdb.Voltagerange.Checkmethod != PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE)
					{
						throw new ProfileConstandException("rtdb.Voltagerange.Checkmethod");
					}
					if (rtdb.Voltagerange.Hysteresis != 0f)
					{
						throw new ProfileConstandException("rtdb.Voltagerange.Hysteresis");
					}
					if (rtdb.Voltagerange.Min != SelectedSensorB.MinVoltage)
					{
						throw new ProfileConstandException("rtdb.Voltagerange.Min");
					}
					if (rtdb.Voltagerange.Max != SelectedSensorB.MaxVoltage)
					{
						throw new ProfileConstandException("rtdb.Voltagerange.Max");
					}
					if (rtdb.Resetminmax != TempProcDigitalInViewModel._ba_FunctionResetMaxTemp)
					{
						throw new ProfileConstandException("rtdb.Resetminmax");
					}
					if (rtdb.Deltatemp != DEFAULT_DELTA_TEMP)
					{
						throw new ProfileConstandException("rtdb.Deltatemp");
					}
				}
                // The setters push B's range into SubChanB and the scalar sources.
                MinrangeB = rtdb.Startvaluemeasuringrange;
                MaxrangeB = rtdb.Endvaluemeasuringrange;
                TempoffsetB = rtdb.Temperatureoffset;
            }
        }

        /// <summary>
        /// Reads B's process block: checks its fixed fields, then restores ranges and process
        /// values from the table.
        /// </summary>
        private void GetMeasurementProcessSettings(MeasureProcess measureProcess)
        {
            // Unlike the temperature blocks, a process block is not skipped for NO_SENSOR; it is
            // read whenever the type is PROCESS.
            if (measureProcess != null)
            {
				if (!ProfileHelper.checkInactive())
				{
					// The process block must point at physical source B.
					if (measureProcess.Datasource != _ba_inputB)
					{
						throw new ProfileConstandException("measureProcess.Datasource");
					}
					if (measureProcess.Voltagerange.Checkmethod != PelraVia.GeneratedCode.CheckMethod.WINDOW_OUTSIDE)
					{
						throw new ProfileConstandException("measureProcess.Voltagerange.Checkmethod");
					}
					if (measureProcess.Voltagerange.Hysteresis != 0f)
					{
						throw new ProfileConstandException("measureProcess.Voltagerange.Hysteresis");
					}
					if (measureProcess.Voltagerange.Min != SelectedSensorB.MinVoltage)
					{
						throw new ProfileConstandException("measureProcess.Voltagerange.Min");
					}
					if (measureProcess.Voltagerange.Max != SelectedSensorB.MaxVoltage)
					{
						throw new ProfileConstandException("measureProcess.Voltagerange.Max");
					}
					if (measureProcess.Resetminmax != TempProcDigitalInViewModel._ba_FunctionResetMaxTemp)
					{
						throw new ProfileConstandException("measureProcess.Resetminmax");
					}
					// The table must be enabled, matching the write.
					if (!measureProcess.Lin.Isenabled)
					{
						throw new ProfileConstandException("measureProcess.Lin.Isenabled");
					}
					// Only a two-entry table can be turned back into range and process values.
					if (measureProcess.Lin.Noftablesentries != 2)
					{
						throw new ProfileConstandException("measureProcess.Lin.Noftablesentries");
					}
				}
                // Range B and the process start and end values are read from the table entries.
                // They do not come from Startvaluemeasuringrange as they do for temperature
                // blocks.
                MinrangeB = measureProcess.Lin.Linentry[0].Valuevoltage;
                // Example: a table of 0 V to 0 and 10 V to 100 loads MinrangeB 0,
                // StartProcessValue 0, MaxrangeB 10 and EndProcessValue 100.
                StartProcessValue = measureProcess.Lin.Linentry[0].Valuedisplacement;
                MaxrangeB = measureProcess.Lin.Linentry[1].Valuevoltage;
                EndProcessValue = measureProcess.Lin.Linentry[1].Valuedisplacement;
                // Zero point and gain factor are taken without a range check.
                ZeroPoint = measureProcess.Zeropoint;
                GainFactor = measureProcess.Gainfactor;
            }
        }

        #endregion WriteToContainer/ReadFromContainer

        #region IResetCustomSetting
        /// <summary>
        /// This view model has no custom settings. Resetting and setting them does nothing, and
        /// both queries always return false.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            //do nothing, because never we need custom setting here
        }
        /// <summary>
        /// Returns false for every group name.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return false;
        }
        /// <summary>
        /// Returns false for every group name.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            return false;
        }
        /// <summary>
        /// Ignores both the group name and the value.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
            //do nothing, because never we need custom setting here
        }
        #endregion IResetCustomSetting
    }
}
