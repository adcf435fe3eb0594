/*
 * Edits one temperature/process input channel of a card profile and moves it between the property
 * UI and an AtgContainer. Each input channel drives two sub-channels, A and B, which map onto two
 * measuring channels. Setters for the input type, the sensors, the ranges and the process unit
 * cascade into the sub-channel objects, the trend scalar sources and the change detector.
 * WriteToContainer stores the selection metadata, the sensor and measurement blocks, the GUI
 * status widgets and the status-manager masks in a fixed order. ReadFromContainer restores the
 * selection and ranges and rejects stored blocks that differ from what a write would produce.
 * Cross-check methods and the helper members named in the property attributes supply validation
 * results, bounds, units and field states.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using Prism.Commands;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.Extensions;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using GenericUIModule.WidgetDescription;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using BsonParser;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using DixonProfileModule.Common;
using DefaultDataDescriptions = PelraVia.DefaultDataDescriptions;

namespace GalveTo.Profile
{
    [I18N( "GalveTo")]
    public class TempProcInputViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Logger named after this class. Only the constructor logs, and only at debug level.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Anchored pattern handed to the config group in InitConfigGroups. "^Input$" matches the
        /// text Input and nothing longer. The properties here carry Group("Input").
        /// </summary>
        const string INPUT_GROUP = "^Input$";
     
        /// <summary>
        /// Second pattern for the same config group. It matches only the exact text "Input_O".
        /// </summary>
        const string INPUT_GROUP_CUSTOM = "^Input_O$";
      
        /// <summary>
        /// Key prefix shared by WriteMetadataToContainer and GetMeasureSettings. Both build the key
        /// with the same "{0}{1}" format, so changing the format on one side alone leaves stored
        /// units unread.
        /// </summary>
        const string PROCESS_UNIT = "PROCESS_UNIT";

        /// <summary>
        /// Written into every thermocouple and RTD measure block and required unchanged on load.
        /// Changing it makes containers written with the old value fail the load checks, unless
        /// ProfileHelper.checkInactive() is true.
        /// </summary>
        const float DEFAULT_DELTA_TEMP = 25.0f;

        /// <summary>
        /// Written only into thermocouple measure blocks. The RTD block neither receives nor checks
        /// a burnout counter.
        /// </summary>
        const int DEFAULT_BURNOUT_COUNTER = 5;

        /// <summary>
        /// Status-metadata key templates whose {0} is replaced by ChannelNo. For example, channel 2
        /// stores its type under "Config.TempProc.Input2.Type.C". The same templates are used for
        /// writing and for reading back.
        /// </summary>
        const string SELECTED_PRESET_INPUTTYPE_NEW = "Config.TempProc.Input{0}.Type.C";

        const string SELECTED_SENSOR_A_NEW = "Config.TempProc.Input{0}.SensorA.Name.C";

        /// <summary>
        /// Paired with the name entry above. SetSensorSettings writes both entries every time a
        /// selection is stored.
        /// </summary>
        const string SELECTED_SENSOR_A_GUID_NEW = "Config.TempProc.Input{0}.SensorA.GUID.C";

        const string SELECTED_SENSOR_B_NEW = "Config.TempProc.Input{0}.SensorB.Name.C";

        /// <summary>
        /// B's GUID entry, written and read together with B's name entry in the same way as A's
        /// pair.
        /// </summary>
        const string SELECTED_SENSOR_B_GUID_NEW = "Config.TempProc.Input{0}.SensorB.GUID.C";

        /// <summary>
        /// Provides the sensor dialog opened by SelectSensorA and SelectSensorB. It stays null when
        /// the constructor's service lookup failed.
        /// </summary>
        private readonly IComponentSelectionService _componentSelectionService;

        /// <summary>
        /// Source of every sensor object here: the default sensor, the filtered lookups on a type
        /// change, the GUID or name lookups on load, and the Off-sensor fallbacks.
        /// </summary>
        private readonly IDatabase _componentDatabase;

        /// <summary>
        /// Backing fields for the filter properties. Each getter read overwrites them from the
        /// current Inputtype.
        /// </summary>
        private Func<TemperatureSensor, bool> _sensorFilterA;

        private Func<TemperatureSensor, bool> _sensorFilterB;

        /// <summary>
        /// Watches the properties listed in InitChangeDetector and reports through HasChanges.
        /// ReadFromContainer resets its baseline after loading.
        /// </summary>
        private ChangeDetector<TempProcInputViewModel> _changeDetector;

        /// <summary>
        /// Trend sources built once in InitScalarSources. UpdateScalarSources decides which of them
        /// each sub-channel exposes, and UpdateRanges keeps their ranges and unit current.
        /// </summary>
        private NumericScalarSource ProcessValue;
        private NumericScalarSource TemperatureValueA;
        private NumericScalarSource TemperatureValueB;

        /// <summary>
        /// Card-wide metadata block at index 1, shared by all channels. Per-channel entries such as
        /// PointId2 are told apart only by their keys.
        /// </summary>
        private BlockAddress _ba_basisInfo;

        /// <summary>
        /// Entry 0 of this channel's input component holds the SensorTempProcess block. Entries 1
        /// and 2 below are what the measure blocks name as their data source.
        /// </summary>
        private BlockAddress _ba_input;

        private BlockAddress _ba_inputA;

        private BlockAddress _ba_inputB;

        /// <summary>
        /// Measure-configuration addresses at entry 1 of the two measuring channels. For example,
        /// channel 2 uses measuring channels 3 and 4.
        /// </summary>
        private BlockAddress _ba_measurea;

        private BlockAddress _ba_measureb;
        /// <summary>
        /// Same component, channel and entry as _ba_measurea and _ba_measureb. These two serve as
        /// the Source of the temperature scalar sources.
        /// </summary>
        private BlockAddress _ba_TemperatureValueA;
        private BlockAddress _ba_TemperatureValueB;
        /// <summary>
        /// Entry 6 of measuring channel B is both the MeasureProcess block address and the Source
        /// of ProcessValue.
        /// </summary>
        private BlockAddress _ba_ProcessValueB;

        /// <summary>
        /// The card's single status-manager block. Each measuring channel owns one Internalstate
        /// slot in it.
        /// </summary>
        private BlockAddress _ba_StatusManager;

        /// <summary>
        /// Every status-bit data source in this class reads _SystemStatus from this block. Being
        /// protected, it is also available to subclasses that override AddBypassWidget.
        /// </summary>
        protected BlockAddress _ba_SystemState;

        /// <summary>
        /// The metadata, sensor-bit and log-channel switches cover only the values 1 to 4.
        /// WriteMetadataToContainer throws for any other number.
        /// </summary>
        public byte ChannelNo { get; private set; }

        public byte MeasureChannelNoA { get; private set; }
        public byte MeasureChannelNoB { get; private set; }

        /// <summary>
        /// Sub-channel objects that mirror the sensors, input type, ranges and process unit through
        /// the setters. They also carry the scalar sources, CJC links and status sources built
        /// here.
        /// </summary>
        public TempProcInputSubCh SubChanA { get; private set; }
        public TempProcInputSubCh SubChanB { get; private set; }

        /// <summary>
        /// Changed only through HasChanges, by the change detector's callback.
        /// </summary>
        private bool _hasChanges;

        /// <summary>
        /// Null until ConfigGroups is first read.
        /// </summary>
        private List<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// Resolved once, when the instance is created. It supplies channel names, the unit list
        /// and the check messages.
        /// </summary>
        private readonly Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        private string _pointId;

        private InputType _Inputtype;

        private TemperatureSensor _selectedSensorA;

        private float _MinRangeA;

        private float _MaxRangeA;

        private float _TempOffsetA;

        private TemperatureSensor _selectedSensorB;

        private float _MinRangeB;

        private float _MaxRangeB;

        /// <summary>
        /// Start and end of B's process range. They begin equal to the sensor range and become the
        /// displacement side of the two-entry linearization table.
        /// </summary>
        private float _startProcessValue;

        private float _endProcessValue;

        /// <summary>
        /// Written only to the MeasureProcess block. Nothing here derives other values from it.
        /// </summary>
        private float _zeroPoint;

        private float _TempOffsetB;

        /// <summary>
        /// Starts at 1 through ResetPropertyDefaults. Its RangeValidator limits it to 0.9 to 1.1.
        /// </summary>
        private float _gainFactor;

        /// <summary>
        /// Wraps the input-type change and the sensor assignment after a dialog selection, since
        /// both run long setter cascades.
        /// </summary>
        private readonly IBusyIndicator _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;

        /// <summary>
        /// May be null when a stored unit key is unknown. Readers then fall back to "unit_none" or
        /// to "".
        /// </summary>
        private UnitWrapper _processUnitWrapper;

        /// <summary>
        /// Built lazily by TheUnits on first read.
        /// </summary>
        private List<UnitWrapper> _theUnits;

        /// <summary>
        /// Builds the model for one input channel. _channelNo is the 1-based channel number, from
        /// which the measuring channel numbers and all block addresses follow. On return the
        /// defaults are set and recorded as the unchanged state.
        /// </summary>
        public TempProcInputViewModel(byte _channelNo)
        {
            // The level check avoids building the log text when debug logging is off.
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            ChannelNo = _channelNo;

            // Each input channel owns two measuring channels, A at the odd index and B at the even
            // one. For example, channel 1 uses 1 and 2, and channel 4 uses 7 and 8. Block
            // addresses, status-manager slots and mask bits are all keyed by these numbers.
            MeasureChannelNoA = (byte)(ChannelNo * 2 - 1);

            MeasureChannelNoB = (byte)(ChannelNo * 2);

            // The sub-channels receive the channel number and their letter. They must exist before
            // InitBlockAddress runs, because it sets their status sources.
            SubChanA = new TempProcInputSubCh(ChannelNo, 'A');
            // A's CJC sources start empty. UpdateScalarSources only ever replaces A's CJC targets,
            // never its sources.
            SubChanA.CJCSources = new List<NumericScalarSource>();
            SubChanB = new TempProcInputSubCh(ChannelNo, 'B');

            try
            {
                // A lookup failure is swallowed and leaves these services null.
                _componentSelectionService = ServiceLocator.Current.GetInstance<IComponentSelectionService>();
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch { }         

            // Order matters: addresses are needed by the scalar sources, the scalar sources by the
            // property setters in ResetPropertyDefaults, and the change detector records the
            // defaults as originals last.
            InitCommands();

            InitBlockAddress();

            InitScalarSources();

            ResetPropertyDefaults();

            InitChangeDetector();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Every watched property must be listed here to affect HasChanges. SetOriginals takes the
        /// current values as the unchanged state.
        /// </summary>
        private void InitChangeDetector()
        {
            // The detector gets this instance and reads the listed properties through the
            // expressions below.
            _changeDetector = new ChangeDetector<TempProcInputViewModel>(this);
            // Routes the detector's result through the HasChanges setter, so bound views receive
            // the change notification.
            _changeDetector.SetHasChanges = delegate(bool x) { HasChanges = x; };
            // Only stored values are listed. Derived members such as SensorA, the filters and the
            // Active helpers are left out.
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
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get
            { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                // Raised on every set, even when the value does not change.
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Must run before ConfigGroups is first read, because InitConfigGroups hands this command
        /// to the config group.
        /// </summary>
        protected void InitCommands()
        {
            // The sensor buttons only act while the input is not OFF.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, x => Inputtype != InputType.OFF);
        }

        /// <summary>
        /// Derives every address from ChannelNo and the measuring channel numbers. For channel 2
        /// the input entries are (2,0), (2,1) and (2,2), the measurement entries are entry 1 of
        /// channels 3 and 4, the process entry is entry 6 of channel 4, and the status-manager
        /// entries are 3 and 4 for OK and 19 and 20 for not OK.
        /// </summary>
        private void InitBlockAddress()
        {
            // The basis info and the status manager use index 1 for every channel. Only the keys
            // and slots inside them differ per channel.
            _ba_basisInfo = new BlockAddress(BlockAddress.COMPONENT_METADATA, (byte)1, (short)0);
            _ba_input = new BlockAddress(BlockAddress.COMPONENT_INPUT, ChannelNo, (short)0);
            _ba_inputA = new BlockAddress(BlockAddress.COMPONENT_INPUT, ChannelNo, (short)1);
            _ba_inputB = new BlockAddress(BlockAddress.COMPONENT_INPUT, ChannelNo, (short)2);
            _ba_measurea = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoA, (short)1);
            _ba_measureb = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoB, (short)1);
            _ba_TemperatureValueA = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoA, 1);
            _ba_TemperatureValueB = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoB, 1);
            _ba_ProcessValueB = new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, MeasureChannelNoB, 6);
            _ba_StatusManager = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)0);
            // Sub-channel A's OK flag is the status-manager entry numbered like its measuring
            // channel. For channel 1 that is entry 1.
            SubChanA.MeasurementOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)MeasureChannelNoA);
            // The not-OK status sources sit 16 entries after the OK sources in the status manager
            // block. For example, measuring channel 3 reads OK at entry 3 and not-OK at entry 19.
            // The delayed sources reuse the same two entries.
            SubChanA.MeasurementNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)(MeasureChannelNoA + 16));
            SubChanA.MeasurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)MeasureChannelNoA);
            SubChanA.MeasurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)(MeasureChannelNoA + 16));
            SubChanB.MeasurementOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)MeasureChannelNoB);
            SubChanB.MeasurementNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)(MeasureChannelNoB + 16));
            SubChanB.MeasurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)MeasureChannelNoB);
            SubChanB.MeasurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1, (short)(MeasureChannelNoB + 16));
            _ba_SystemState = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, (byte)1, (short)0);

        }

        /// <summary>
        /// Creates the three trend sources once. Their ids are 1 to 3, offset by three per channel,
        /// so channel 2 gets 4, 5 and 6, and channel 4 gets 10, 11 and 12.
        /// </summary>
        private void InitScalarSources()
        {
            // The live value comes from entry 0 of measuring channel A's temperature-process
            // status block, while Source names the measurement configuration address. The maximum
            // starts at Single.MaxValue and is replaced once the setters in ResetPropertyDefaults
            // call UpdateRanges.
            TemperatureValueA = new NumericScalarSource("TemperatureValueA",  "GalveTo",  "lblTemperatureValue")
            {
                Source = _ba_TemperatureValueA,
                RangeMin = 0.0,
                RangeMax = Single.MaxValue,
                UnitId = "unit_degree_celsius",
                ValueSource = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoA, (short)0), blk => blk._TemperatureValue),
                Id = (ushort)(1 + (ChannelNo - 1) * 3)
            };

            // Mirrors TemperatureValueA on measuring channel B. It is also the only entry of B's
            // initial CJC source list.
            TemperatureValueB = new NumericScalarSource("TemperatureValueB", "GalveTo", "lblTemperatureValue")
            {
                Source = _ba_TemperatureValueB,
                RangeMin = 0.0,
                RangeMax = Single.MaxValue,
                UnitId = "unit_degree_celsius",
                ValueSource = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoB, (short)0), blk => blk._TemperatureValue),
                Id = (ushort)(2 + (ChannelNo - 1) * 3)
            };

            // Reads _ProcessValue from B's status block. Its unit starts as "unit_none" and then
            // follows ProcessUnit through UpdateRanges.
            ProcessValue = new NumericScalarSource("ProcessValue", "GalveTo", "lblProcess")
            {
                Source = _ba_ProcessValueB,
                RangeMin = 0.0,
                RangeMax = Single.MaxValue,
                UnitId = "unit_none",
                ValueSource = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoB, (short)0), blk => blk._ProcessValue),
                Id = (ushort)(3 + (ChannelNo - 1) * 3)
            };
            // Because B's CJC sources start non-empty, the first UpdateScalarSources call always
            // reassigns them.
            SubChanB.CJCSources = new List<NumericScalarSource>() { TemperatureValueB };

        }

        /// <summary>
        /// Rebuilds which scalar sources and CJC links each sub-channel exposes for the current
        /// input type and sensors. Lists are replaced only when there is something to set or clear,
        /// and sources only when their content differs, so unchanged selections do not reassign the
        /// sub-channel lists.
        /// </summary>
        private void UpdateScalarSources()
        {
            // A and B collect the sources each sub-channel exposes for trends. They start empty
            // and are filled only for valid sensors.
            List<AbstractScalarSource> A = new List<AbstractScalarSource>();
            List<AbstractScalarSource> B = new List<AbstractScalarSource>();
            // A_Cjc ends up as A's CJC targets and also as B's CJC targets. B_Cjc becomes B's CJC
            // sources.
            List<NumericScalarSource> A_Cjc = new List<NumericScalarSource>();
            List<NumericScalarSource> B_Cjc = new List<NumericScalarSource>();
            // Called from both sensor setters and from the Inputtype setter, so it sees whatever
            // sensors are selected at that moment. During a type change it can run once with the
            // new A sensor and the old B sensor.
            switch (Inputtype)
            {
                case InputType.TC_TC:
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        A.Add(TemperatureValueA);
                        // The resource string gets the channel number and the letter as one
                        // argument, for example "2 A" for channel 2. The string must contain a {0}
                        // placeholder.
                        SubChanA.DisplayName = String.Format(i18nManager.GetResourceDictionary("GalveTo")["lblTempProcCh"] as string,ChannelNo.ToString() + " A");
                        A_Cjc.Add(TemperatureValueA);
                    }
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        B.Add(TemperatureValueB);
                        SubChanB.DisplayName = String.Format(i18nManager.GetResourceDictionary("GalveTo")["lblTempProcCh"] as string, ChannelNo.ToString() + " B");
                        // In TC_TC, B's temperature also joins A's CJC list. That list later
                        // becomes the CJC target list for both sub-channels.
                        A_Cjc.Add(TemperatureValueB);
                    }
                    // These ids are set whether or not either sensor is valid.
                    TemperatureValueA.DisplayNameStringId = "lblTemperatureValueA";
                    TemperatureValueB.DisplayNameStringId = "lblTemperatureValueB";
                    break;

                // Unlike TC_TC, B's temperature stays in B's own CJC sources. A's CJC list holds
                // only A's temperature.
                case InputType.TC_RTD:
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        A.Add(TemperatureValueA);
                        SubChanA.DisplayName = String.Format(i18nManager.GetResourceDictionary("GalveTo")["lblTempProcCh"] as string, ChannelNo.ToString() + " A");
                        A_Cjc.Add(TemperatureValueA);
                    }
                    if (CheckSensorValid(SelectedSensorB))
                    { 
                        B.Add(TemperatureValueB);
                        B_Cjc.Add(TemperatureValueB);
                        SubChanB.DisplayName = String.Format(i18nManager.GetResourceDictionary("GalveTo")["lblTempProcCh"] as string, ChannelNo.ToString() + " B");
                    }
                    TemperatureValueA.DisplayNameStringId = "lblTemperatureValueA";
                    TemperatureValueB.DisplayNameStringId = "lblTemperatureValueB";
                    break;

                // A's lists stay empty here, so any A sources left from a previous type are
                // cleared by the checks below.
                case InputType.RTD:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        B.Add(TemperatureValueB);
                        B_Cjc.Add(TemperatureValueB);
                        // RTD and PROCESS name the channel without an A/B suffix, since only B is
                        // in use.
                        SubChanB.DisplayName = String.Format(i18nManager.GetResourceDictionary("GalveTo")["lblTempProcCh"] as string, ChannelNo);
                    }

                    break;

                // No CJC entries are built. Any CJC list that still holds entries is cleared
                // below.
                case InputType.PROCESS:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        // For PROCESS, sub-channel B exposes the process value instead of a
                        // temperature.
                        B.Add(ProcessValue);
                        SubChanB.DisplayName = String.Format(i18nManager.GetResourceDictionary("GalveTo")["lblTempProcCh"] as string, ChannelNo);
                    }
                    break;

                // Everything stays empty, so the checks below clear whatever the sub-channels
                // still expose.
                case InputType.OFF:
                    break;
            }
            // Skipped when both the old and the new list are empty. For example, a switch from OFF
            // to RTD leaves A empty on both sides, so A's list is not reassigned.
            if (A.Any() || SubChanA.ScalarSources.Any())
            {
                // SequenceEqual compares element by element in order. The same sources in the same
                // order keep the current list object and raise no reassignment.
                if (!SubChanA.ScalarSources.SequenceEqual(A)) { SubChanA.ScalarSources = A; }
            }
            // Targets have no content check. They are replaced whenever either side is non-empty,
            // even when the content is equal.
            if (A_Cjc.Any() || SubChanA.CJCTargets.Any()) { SubChanA.CJCTargets = A_Cjc; }

            if (B.Any() || SubChanB.ScalarSources.Any())
            {
                if (!SubChanB.ScalarSources.SequenceEqual(B)) { SubChanB.ScalarSources = B; }
            }
            if (B_Cjc.Any() || SubChanB.CJCSources.Any()) { SubChanB.CJCSources = B_Cjc; }
            // B's CJC targets are A's list, so B only gets targets when a thermocouple list was
            // built.
            if (A_Cjc.Any() || SubChanB.CJCTargets.Any()) { SubChanB.CJCTargets = A_Cjc; }
        }

        /// <summary>
        /// Sets the starting configuration: TC_TC with the database default sensor on both
        /// sub-channels, the ranges taken from that sensor, and offset 0, zero point 0 and gain 1.
        /// It needs the scalar sources already built, because the setters call UpdateRanges.
        /// </summary>
        private void ResetPropertyDefaults()
        {
            // The Inputtype setter already picks the first sensors that pass the TC_TC filters.
            // The lines below override them with the database default.
            Inputtype = InputType.TC_TC;
            // The ranges are set again explicitly, because the sensor setter skips its own
            // defaults when the default sensor is already selected.
            SelectedSensorA = _componentDatabase.DefaultComponent.DefaultTemperatureSensor;
            MinrangeA = SelectedSensorA.MinRange;
            MaxrangeA = SelectedSensorA.MaxRange;
            // Offsets have no sensor-derived default and start at 0 for both sub-channels.
            TempoffsetA = 0;

            SelectedSensorB = _componentDatabase.DefaultComponent.DefaultTemperatureSensor;
            MinrangeB = SelectedSensorB.MinRange;
            MaxrangeB = SelectedSensorB.MaxRange;
            // The process range starts equal to the sensor range until the user changes it.
            StartProcessValue = SelectedSensorB.MinRange;
            EndProcessValue = SelectedSensorB.MaxRange;
            // First() throws if the unit dictionary has no "unit_none" entry.
            ProcessUnit = TheUnits.First(u => u.UnitKey == "unit_none");
            // TempoffsetB, ZeroPoint and GainFactor only notify in their setters. Nothing here
            // derives other values from them.
            TempoffsetB = 0;
            ZeroPoint = 0;
            GainFactor = 1;
        }

        /// <summary>
        /// A sensor change resets that sub-channel's range to the sensor limits. For B it also
        /// resets the process range, so user-entered ranges are lost on every sensor change.
        /// </summary>
        private void UpdatePropertyDefaults(TemperatureSensor sensor, char SelectedSubCh)
        {
            // A null or Off sensor keeps the current ranges, so selecting Off does not wipe them.
            if (CheckSensorValid(sensor))
            {
                // The setters pass the sensor they just stored, so the identity test holds and the
                // letter picks the branch.
                if (sensor == SelectedSensorA && SelectedSubCh == 'A')
                {
                    MinrangeA = SelectedSensorA.MinRange;
                    MaxrangeA = SelectedSensorA.MaxRange;
                }
                if (sensor == SelectedSensorB && SelectedSubCh == 'B')
                {
                    MinrangeB = SelectedSensorB.MinRange;
                    MaxrangeB = SelectedSensorB.MaxRange;
                    // Set after MinrangeB, so SubChanB.StartProcessValue ends up with the process
                    // value rather than the range value.
                    StartProcessValue = SelectedSensorB.MinRange;
                    EndProcessValue = SelectedSensorB.MaxRange;
                }
            }
        }

        /// <summary>
        /// Pushes the current ranges and process unit into the scalar sources used for trends. A
        /// null process unit falls back to "unit_none".
        /// </summary>
        private void UpdateRanges()
        {
            // Called by every range, sensor and unit setter, so the trend sources follow each edit
            // without a separate refresh. During construction it already runs before ProcessUnit
            // has been set.
            TemperatureValueA.RangeMin = MinrangeA;
            TemperatureValueA.RangeMax = MaxrangeA;
            TemperatureValueB.RangeMin = MinrangeB;
            TemperatureValueB.RangeMax = MaxrangeB;
            // The process trend uses the process range, not B's signal range. For example,
            // MinrangeB 4 with StartProcessValue 0 gives the process trend a minimum of 0.
            ProcessValue.RangeMin = StartProcessValue;
            ProcessValue.RangeMax = EndProcessValue;
            ProcessValue.UnitId = ProcessUnit == null ? "unit_none" : ProcessUnit.UnitKey;

        }

        /// <summary>
        /// The getter rebuilds the filter from Inputtype on every read, so a value assigned through
        /// the setter only lasts until the next read.
        /// </summary>
        public Func<TemperatureSensor, bool> SensorFilterA
        {
            get
            {
                switch (Inputtype)
                {
                    case InputType.TC_TC:
                        // TC_TC and TC_RTD share the same A filter, which admits any thermocouple
                        // or the Off placeholder.
                        _sensorFilterA = x => x is ThermocoupleSensor || x is TemperatureSensorOff;
                        break;

                    case InputType.TC_RTD:
                        _sensorFilterA = x => x is ThermocoupleSensor || x is TemperatureSensorOff;
                        break;

                    case InputType.RTD:
                        // RTD and PROCESS have no sensor-A filter. The sub-channel A sensor is
                        // forced to Off when the container is written.
                        _sensorFilterA = null;
                        break;

                    case InputType.PROCESS:
                        _sensorFilterA = null;
                        break;

                    case InputType.OFF:
                        // With the input OFF, only the Off placeholder can be selected for A.
                        _sensorFilterA = x => x is TemperatureSensorOff;
                        break;

                    default:
                        // Any value outside the five listed members admits no sensor at all.
                        _sensorFilterA = x => false;
                        break;
                }
                return _sensorFilterA;
            }
            set
            {
                _sensorFilterA = value;
                RaisePropertyChanged("SensorFilterA");
            }
        }
        public Func<TemperatureSensor, bool> SensorFilterB
        {
            get
            {
                // B's filter is rebuilt on each read in the same way as A's. Because B is used by
                // every input type, its filter decides the input kind.
                switch (Inputtype)
                {
                    case InputType.TC_TC:
                        _sensorFilterB = x => x is ThermocoupleSensor || x is TemperatureSensorOff;
                        break;

                    case InputType.TC_RTD:
                        // In TC_RTD, B accepts only RTD sensors of mode 2, matching the TC_RTD_2WIRE
                        // branch of GetMeasType.
                        _sensorFilterB = x => (x is RTDSensor && ((RTDSensor)x).Mode == 2) || x is TemperatureSensorOff;
                        break;

                    case InputType.RTD:
                        // RTD accepts any wire mode. GetMeasType then maps modes 3 and 4, and
                        // modes of 2 or lower, to their measurement types.
                        _sensorFilterB = x => x is RTDSensor || x is TemperatureSensorOff;
                        break;

                    case InputType.PROCESS:
                        // PROCESS accepts any ProcessInput. GetMeasType then tells the voltage
                        // kinds apart from the current kinds.
                        _sensorFilterB = x => x is ProcessInput || x is TemperatureSensorOff;
                        break;

                    case InputType.OFF:
                        _sensorFilterB = x => x is TemperatureSensorOff;
                        break;

                    default:
                        _sensorFilterB = x => false;
                        break;
                }
                return _sensorFilterB;
            }
            set
            {
                _sensorFilterB = value;
                RaisePropertyChanged("SensorFilterB");
            }
        }

        /// <summary>
        /// The order is fixed: sensor settings may switch the channel to OFF and replace sensors,
        /// and the later steps must see that result.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer, uint cjcMask, string cjcDisplayName)
        {
            // SetSensorSettings may change Inputtype and both sensors through their setters. Those
            // setters also rebuild the scalar sources before the metadata is written.
            SetSensorSettings(configContainer);
            // The measure blocks are chosen by the Inputtype as it stands after the sensor step.
            SetMeasureSettings(configContainer);
            // A cjcMask of 0 turns off every CJC addition, both here and in the status manager.
            // cjcDisplayName only labels the CJC flag.
            WriteMetadataToContainer(configContainer,cjcMask,cjcDisplayName);
            // Runs last. It also hands the final masks to the sub-channels as their not-OK
            // sources.
            WriteStatusManagerToContainer(configContainer, cjcMask);
        }

        /// <summary>
        /// Builds the GUI status metadata for this channel: point ids, COK flag widgets, log
        /// events, status-value widgets, trend widgets and the per-sub-channel value entries, all
        /// chosen by GetMeasType. Everything goes into one document read at the start and handed
        /// back at the end.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, uint cjcMask, string cjcDisplayName )
        {
           
            // Without any real sensor, the status metadata is left untouched.
            if(!CheckSensorValid(SelectedSensorA) && !  CheckSensorValid(SelectedSensorB))
            {
                return;
            }
            BsonDocument bson = ProfileHelper.GetStatusMetaData(container);
            
            // Channels outside 1..4 get no channel name or point-id entries here. The log-channel
            // switch below throws for them.
            switch (ChannelNo)
            {
                // Each case writes the channel name key and the point id under GUI.Channels and as
                // a card-info field. The keys differ only in the channel digit.
                case 1:
                    bson.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                    bson.SetElement("GUI.Channels.1.PointId.C", PointId);
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", PointId);

                    break;

                case 2:
                    bson.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                    bson.SetElement("GUI.Channels.2.PointId.C", PointId);
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", PointId);

                    break;

                case 3:
                    bson.SetElement("GUI.Channels.3.Name.TT", "lblChannel3");
                    bson.SetElement("GUI.Channels.3.PointId.C", PointId);
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C3", "CH3") + ".TT", "lblPointId3");
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C3", "CH3") + ".C", PointId);

                    break;

                case 4:
                    bson.SetElement("GUI.Channels.4.Name.TT", "lblChannel4");
                    bson.SetElement("GUI.Channels.4.PointId.C", PointId);
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C4", "CH4") + ".TT", "lblPointId4");
                    bson.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C4", "CH4") + ".C", PointId);

                    break;
            }

            // SystemStateConst supplies the status bit masks. A new instance is created wherever
            // bits are needed.
            var ssc = new SystemStateConst();
            BlockDataSource BDS_A = null;
            BlockDataSource BDS_B = null;
            // Card health covers the general card error bits only; sensor and bypass bits are
            // excluded.
            BlockDataSource CardHealthBDS = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), 4, ssc.SW_ERR | ssc.HW_ERR | ssc.STATUS_NOT_OPERATIONAL | ssc.TEMP_SHUTDOWN);
            BlockDataSource cjcBlockDataSource = null;
            // For channel 2 these are GetChannelNOkMask(3) and GetChannelNOkMask(4). Each already
            // holds the base error bits, the bypass bit and, for an active sensor, its sensor bit.
            uint A_mask = GetChannelNOkMask(MeasureChannelNoA);
            uint B_mask = GetChannelNOkMask(MeasureChannelNoB);
            // A CJC flag source exists only when a CJC mask was given and a thermocouple is
            // involved. A null source makes AddSubChanOKWidget leave out the CJC flag.
            if (cjcMask != 0)
            {
                if (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC /* only at tc valid*/)
                {
                    cjcBlockDataSource = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), 4, cjcMask);
                    // These per-sub-channel masks must match the ones
                    // WriteStatusManagerToContainer writes to the device.
                    A_mask |= cjcMask;
                }
                // In TC_RTD, B is an RTD, so only A receives the CJC bits.
                if (Inputtype == InputType.TC_TC)
                {
                    B_mask |= cjcMask;
                }
            }
            // Each mask source drives the COK head flag, the ChannelOK entries and the validity
            // column of every status field of its sub-channel.
            BlockDataSource A_Mask_BDS = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint >(_ba_SystemState, blk => blk._SystemStatus, 4, A_mask);
            BlockDataSource B_Mask_BDS = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint >(_ba_SystemState, blk => blk._SystemStatus, 4, B_mask);

            
            // Sensor NOK bits pair up per channel: channel n uses bit 2n-1 for A and 2n for B. For
            // example, channel 3 uses SENSOR_IDX5_NOK and SENSOR_IDX6_NOK.
            switch (ChannelNo)
            {
                // Unlike GetChannelNOkMask, these flag sources carry the sensor bit whether or not
                // a sensor is selected. Channels outside 1 to 4 leave both null.
                case 1:
                    BDS_A = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,(blk => blk._SystemStatus), 4, ssc.SENSOR_IDX1_NOK);
                    BDS_B = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), 4, ssc.SENSOR_IDX2_NOK);
                    break;

                case 2:
                    BDS_A = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), 4,ssc.SENSOR_IDX3_NOK);
                    BDS_B = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), 4,ssc.SENSOR_IDX4_NOK);
                    break;

                case 3:
                    BDS_A = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), 4, ssc.SENSOR_IDX5_NOK);
                    BDS_B = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), 4,ssc.SENSOR_IDX6_NOK);
                    break;

                case 4:
                    BDS_A = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), 4,ssc.SENSOR_IDX7_NOK);
                    BDS_B = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), 4,ssc.SENSOR_IDX8_NOK);
                    break;
            }
            // Channels 1 to 4 map to their own A and B log channels.
            LogChannelType sensorOkLogChannelTypeA;
            LogChannelType sensorOkLogChannelTypeB;
            switch (ChannelNo)
            {
                case 1:
                    sensorOkLogChannelTypeA = LogChannelType.Channel1A;
                    sensorOkLogChannelTypeB = LogChannelType.Channel1B;
                    break;
                case 2:
                    sensorOkLogChannelTypeA = LogChannelType.Channel2A;
                    sensorOkLogChannelTypeB = LogChannelType.Channel2B;
                    break;
                case 3:
                    sensorOkLogChannelTypeA = LogChannelType.Channel3A;
                    sensorOkLogChannelTypeB = LogChannelType.Channel3B;
                    break;
                case 4:
                    sensorOkLogChannelTypeA = LogChannelType.Channel4A;
                    sensorOkLogChannelTypeB = LogChannelType.Channel4B;
                    break;
                // The throw in the default branch lets the compiler treat both variables as
                // assigned after the switch. It happens before SetStatusMetaData is reached.
                default:

                    throw new Exception("Unexpected ChannelNo");
            }
            // Thermocouple-only setups show the A widget. Differential setups show both. All
            // B-only types show a single widget without the A/B suffix.
            switch (GetMeasType())
            {
                // Only A's widget and log events are added, labelled with the A suffix.
                case MeasType.TC_A:
                    AddSubChanOKWidget(bson, A_Mask_BDS, BDS_A, CardHealthBDS, "A", cjcBlockDataSource, cjcDisplayName);
                    AddCokChangedLogEvents(container, bson, SubChanA.MeasurementOkSource, sensorOkLogChannelTypeA);
                    break;
                // Both sub-channels get a widget and log events, each labelled with its letter.
                case MeasType.TC_RTD_2WIRE:
                case MeasType.TC_TC:
                    AddSubChanOKWidget(bson, A_Mask_BDS, BDS_A, CardHealthBDS, "A", cjcBlockDataSource, cjcDisplayName);
                    AddSubChanOKWidget(bson, B_Mask_BDS, BDS_B, CardHealthBDS, "B", cjcBlockDataSource, cjcDisplayName);
                    AddCokChangedLogEvents(container, bson, SubChanA.MeasurementOkSource, sensorOkLogChannelTypeA);
                    AddCokChangedLogEvents(container, bson, SubChanB.MeasurementOkSource, sensorOkLogChannelTypeB);
                    break;
                // B's widget drops the letter through suffixInCOK false, since B is the only
                // sub-channel shown.
                case MeasType.RTD_2WIRE:
                case MeasType.RTD_3WIRE:
                case MeasType.RTD_4WIRE:
                case MeasType.TC_B:
                case MeasType.VOLT_0_1:
                case MeasType.VOLT_0_10:
                case MeasType.AMPERE_0_20:
                case MeasType.AMPERE_4_20:
                    AddSubChanOKWidget(bson, B_Mask_BDS, BDS_B, CardHealthBDS, "B", cjcBlockDataSource, cjcDisplayName, false);
                    AddCokChangedLogEvents(container, bson, SubChanB.MeasurementOkSource, sensorOkLogChannelTypeB);
                    break;
            }
            // The first list feeds the A status widget and the second feeds the B widget. Entry
            // order is the on-screen field order.
            List<Tuple<string, BlockDataSource, string, BlockDataSource>> ListChannelStateValues = new List<Tuple<string, BlockDataSource, string, BlockDataSource>>();
            List<Tuple<string, BlockDataSource, string, BlockDataSource>> ListChannelStateValues2 = new List<Tuple<string, BlockDataSource, string, BlockDataSource>>();
            // Entry 0 of each measuring channel's temperature-process status block. These are the
            // same blocks the trend sources read.
            var dataSourceA = new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoA, (short)0);
            var dataSourceB = new BlockAddress(BlockAddress.COMPONENT_TEMPPROC_STATUS, MeasureChannelNoB, (short)0);
            // These are kept in variables because the Value, ValueMin and ValueMax entries further
            // down reuse them. TempA to TempC hold A's first three fields, and VoltageA to
            // VoltageC hold B's, whatever quantity they carry.
            Tuple<string, BlockDataSource, string, BlockDataSource> TempA = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> TempB = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> TempC = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> VoltageA = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> VoltageB = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> VoltageC = null;
            // Set only for voltage and current inputs. A non-null ProcValue later replaces B's
            // value entries.
            Tuple<string, BlockDataSource, string, BlockDataSource> ProcValue = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> ProcValue2 = null;
            Tuple<string, BlockDataSource, string, BlockDataSource> ProcValue3 = null;

            // Each active sub-channel gets six fields: value, minimum and maximum of a primary
            // quantity, then of a secondary one, which is voltage, resistance or process value.
            switch (GetMeasType())
            {
                // A single thermocouple on A is labelled "lblSensor" without a letter.
                // Temperatures are in degrees Celsius and voltages in millivolts.
                case MeasType.TC_A:
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        TempA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensor", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._TemperatureValue),"unit_degree_celsius", A_Mask_BDS);
                        TempB = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MinTemperatureValue),"unit_degree_celsius", A_Mask_BDS);
                        TempC = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MaxTemperatureValue),"unit_degree_celsius", A_Mask_BDS);

                        ListChannelStateValues.Add(TempA);
                        ListChannelStateValues.Add(TempB);
                        ListChannelStateValues.Add(TempC);

                        ListChannelStateValues.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._VoltageValue),"unit_millivolt", A_Mask_BDS));
                        ListChannelStateValues.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MinVoltageValue),"unit_millivolt", A_Mask_BDS));
                        ListChannelStateValues.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MaxVoltageValue),"unit_millivolt", A_Mask_BDS));


                    }
                    break;

                // A single thermocouple on B goes into the second list, with the same six fields
                // read from measuring channel B.
                case MeasType.TC_B:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        VoltageA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensor", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._TemperatureValue),"unit_degree_celsius", B_Mask_BDS);
                        VoltageB = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinTemperatureValue),"unit_degree_celsius", B_Mask_BDS);
                        VoltageC = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxTemperatureValue),"unit_degree_celsius", B_Mask_BDS);

                        ListChannelStateValues2.Add(VoltageA);
                        ListChannelStateValues2.Add(VoltageB);
                        ListChannelStateValues2.Add(VoltageC);

                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._VoltageValue),"unit_millivolt", B_Mask_BDS));
                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinVoltageValue),"unit_millivolt", B_Mask_BDS));
                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxVoltageValue),"unit_millivolt", B_Mask_BDS));
                    }
                    break;

                // The thermocouple on A shows voltage as its secondary quantity, while the RTD on
                // B shows resistance in ohms.
                case MeasType.TC_RTD_2WIRE:
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        TempA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensorA", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._TemperatureValue),"unit_degree_celsius", A_Mask_BDS);
                        TempB = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MinTemperatureValue),"unit_degree_celsius", A_Mask_BDS);
                        TempC = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MaxTemperatureValue),"unit_degree_celsius", A_Mask_BDS);

                        ListChannelStateValues.Add(TempA);
                        ListChannelStateValues.Add(TempB);
                        ListChannelStateValues.Add(TempC);

                        ListChannelStateValues.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._VoltageValue),"unit_millivolt", A_Mask_BDS));
                        ListChannelStateValues.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MinVoltageValue),"unit_millivolt", A_Mask_BDS));
                        ListChannelStateValues.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MaxVoltageValue),"unit_millivolt", A_Mask_BDS));

                    }
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        VoltageA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensorB", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._TemperatureValue),"unit_degree_celsius", B_Mask_BDS);
                        VoltageB = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinTemperatureValue),"unit_degree_celsius", B_Mask_BDS);
                        VoltageC = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxTemperatureValue),"unit_degree_celsius", B_Mask_BDS);

                        ListChannelStateValues2.Add(VoltageA);
                        ListChannelStateValues2.Add(VoltageB);
                        ListChannelStateValues2.Add(VoltageC);

                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblResistor", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._ResistorValue),"unit_ohm", B_Mask_BDS));
                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinResistorValue),"unit_ohm", B_Mask_BDS));
                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxResistorValue),"unit_ohm", B_Mask_BDS));
                    }
                    break;

                // With two thermocouples, each list gets temperature and voltage fields, labelled
                // lblSensorA and lblSensorB.
                case MeasType.TC_TC:
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        TempA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensorA", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._TemperatureValue),"unit_degree_celsius", A_Mask_BDS);
                        TempB = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MinTemperatureValue),"unit_degree_celsius", A_Mask_BDS);
                        TempC = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MaxTemperatureValue),"unit_degree_celsius", A_Mask_BDS);

                        ListChannelStateValues.Add(TempA);
                        ListChannelStateValues.Add(TempB);
                        ListChannelStateValues.Add(TempC);

                        ListChannelStateValues.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._VoltageValue),"unit_millivolt", A_Mask_BDS));
                        ListChannelStateValues.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MinVoltageValue),"unit_millivolt", A_Mask_BDS));
                        ListChannelStateValues.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceA,blk => blk._MaxVoltageValue),"unit_millivolt", A_Mask_BDS));

                    }
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        VoltageA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensorB", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._TemperatureValue),"unit_degree_celsius", B_Mask_BDS);
                        VoltageB = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinTemperatureValue),"unit_degree_celsius", B_Mask_BDS);
                        VoltageC = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxTemperatureValue),"unit_degree_celsius", B_Mask_BDS);

                        ListChannelStateValues2.Add(VoltageA);
                        ListChannelStateValues2.Add(VoltageB);
                        ListChannelStateValues2.Add(VoltageC);

                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._VoltageValue),"unit_millivolt", B_Mask_BDS));
                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinVoltageValue),"unit_millivolt", B_Mask_BDS));
                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxVoltageValue),"unit_millivolt", B_Mask_BDS));
                    }
                    break;

                case MeasType.RTD_2WIRE:
                case MeasType.RTD_3WIRE:
                case MeasType.RTD_4WIRE:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        VoltageA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblSensor", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._TemperatureValue),"unit_degree_celsius", B_Mask_BDS);
                        // VoltageC is built before VoltageB here, but the adding order below still
                        // puts the minimum before the maximum.
                        VoltageC = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxTemperatureValue),"unit_degree_celsius", B_Mask_BDS);
                        VoltageB = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinTemperatureValue),"unit_degree_celsius", B_Mask_BDS);

                        ListChannelStateValues2.Add(VoltageA);
                        ListChannelStateValues2.Add(VoltageB);
                        ListChannelStateValues2.Add(VoltageC);

                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lblResistor", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._ResistorValue),"unit_ohm", B_Mask_BDS));
                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinResistorValue),"unit_ohm", B_Mask_BDS));
                        ListChannelStateValues2.Add(new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxResistorValue),"unit_ohm", B_Mask_BDS));
                    }
                    break;

                // Voltage inputs show volts first, then the process value in the unit from
                // GetProcessUnit. That unit is "" when no unit is chosen.
                case MeasType.VOLT_0_1:
                case MeasType.VOLT_0_10:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        VoltageA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblVoltage", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB, blk => blk._VoltageValue), "unit_volt", B_Mask_BDS);
                        VoltageB = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB, blk => blk._MinVoltageValue), "unit_volt", B_Mask_BDS);
                        VoltageC = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB, blk => blk._MaxVoltageValue), "unit_volt", B_Mask_BDS);

                        ListChannelStateValues2.Add(VoltageA);
                        ListChannelStateValues2.Add(VoltageB);
                        ListChannelStateValues2.Add(VoltageC);

                        // Setting ProcValue is what triggers the process overrides of B's value
                        // entries further down.
                        ProcValue = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblProcVal", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._ProcessValue),GetProcessUnit(), B_Mask_BDS);
                        ProcValue2 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinProcessValue),GetProcessUnit(), B_Mask_BDS);
                        ProcValue3 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxProcessValue),GetProcessUnit(), B_Mask_BDS);

                        ListChannelStateValues2.Add(ProcValue);
                        ListChannelStateValues2.Add(ProcValue2);
                        ListChannelStateValues2.Add(ProcValue3);
                    }
                    break;

                // Current inputs show milliamperes first, then the process value with the same
                // three process fields as the voltage inputs.
                case MeasType.AMPERE_0_20:
                case MeasType.AMPERE_4_20:
                    if (CheckSensorValid(SelectedSensorB))
                    {
                        VoltageA = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblCurrent", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._CurrentValue),"unit_milliampere", B_Mask_BDS);
                        VoltageB = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinCurrentValue),"unit_milliampere", B_Mask_BDS);
                        VoltageC = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxCurrentValue),"unit_milliampere", B_Mask_BDS);

                        ListChannelStateValues2.Add(VoltageA);    // current
                        ListChannelStateValues2.Add(VoltageB);    // min
                        ListChannelStateValues2.Add(VoltageC);    // max

                        ProcValue = new Tuple<string, BlockDataSource, string, BlockDataSource>("lblProcVal", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._ProcessValue),GetProcessUnit(), B_Mask_BDS);
                        ProcValue2 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___min", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MinProcessValue),GetProcessUnit(), B_Mask_BDS);
                        ProcValue3 = new Tuple<string, BlockDataSource, string, BlockDataSource>("lbl___max", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(dataSourceB,blk => blk._MaxProcessValue),GetProcessUnit(), B_Mask_BDS);

                        ListChannelStateValues2.Add(ProcValue);
                        ListChannelStateValues2.Add(ProcValue2);
                        ListChannelStateValues2.Add(ProcValue3);
                    }
                    break;
            }
            String path = "";

            // The A status widget is created only when its list has fields, so B-only types get no
            // StatusValuesA widget.
            if (ListChannelStateValues.Count > 0)
            {
                path = SubChanA.MetaDataGuiPath + ".Widgets.StatusValuesA";

                UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, path, 2, GuiWidgetOrder.STATUS_VALUES, "lblStatusValues");
                WriteChannelStatusFields(path, bson, ListChannelStateValues);
            }

            // Both status widgets hang under SubChanA's GUI path and are told apart by the
            // StatusValuesA/B suffix.
            if (ListChannelStateValues2.Count > 0)
            {
                path = SubChanA.MetaDataGuiPath + ".Widgets.StatusValuesB";

                UIMetaDataFieldsWidgetPaths.SetUiWidget(bson, path, 2, GuiWidgetOrder.STATUS_VALUES, "lblStatusValues");
                WriteChannelStatusFields(path, bson, ListChannelStateValues2);
            }

            // The trend sources are the sub-channels' current lists. The sensor setters that ran
            // during SetSensorSettings rebuilt them, so they match the final sensors.
            WriteChannelTrendWidgets(bson, SubChanA.ScalarSources,'A');
            WriteChannelTrendWidgets(bson, SubChanB.ScalarSources,'B');

            // For example, A's evaluation entry becomes SubChanA.MetaDataDataPath +
            // "A.Evaluation.C", and B's entries use "B.".
            String subA = SubChanA.MetaDataDataPath + "A.";
            String subB = SubChanB.MetaDataDataPath + "B.";

            // Evaluation per sub-channel: 0 means unused, 1 a temperature, 2 a voltage process
            // value, 3 a current process value.
            switch (GetMeasType())
            {
                case MeasType.TC_A:
                    bson.SetElement(subA + "Evaluation.C", 1);
                    bson.SetElement(subB + "Evaluation.C", 0);

                    break;

                case MeasType.RTD_2WIRE:
                case MeasType.RTD_3WIRE:
                case MeasType.RTD_4WIRE:
                case MeasType.TC_B:
                    bson.SetElement(subA + "Evaluation.C", 0);
                    bson.SetElement(subB + "Evaluation.C", 1);

                    break;

                case MeasType.TC_RTD_2WIRE:
                case MeasType.TC_TC:
                    bson.SetElement(subA + "Evaluation.C", 1);
                    bson.SetElement(subB + "Evaluation.C", 1);
                    break;

                case MeasType.VOLT_0_1:
                case MeasType.VOLT_0_10:
                    bson.SetElement(subA + "Evaluation.C", 0);
                    bson.SetElement(subB + "Evaluation.C", 2);

                    break;

                case MeasType.AMPERE_0_20:
                case MeasType.AMPERE_4_20:
                    bson.SetElement(subA + "Evaluation.C", 0);
                    bson.SetElement(subB + "Evaluation.C", 3);

                    break;
            }
            
            // TempA, TempB and TempC are set whenever the first list is non-empty, since both are
            // filled together in every branch.
            if (ListChannelStateValues.Count > 0)
            {
                bson.SetElement(subA + "Value.DS", TempA.Item2);
                // Every branch that fills the first list uses "unit_degree_celsius", so all A
                // entries take TempA's unit.
                bson.SetElement(subA + "Value.U", i18nManager.GetUnitId(TempA.Item3));
                bson.SetElement(subA + "Value.IV", true);

                bson.SetElement(subA + "ValueMin.DS", TempB.Item2);
                bson.SetElement(subA + "ValueMin.U", i18nManager.GetUnitId(TempA.Item3));

                bson.SetElement(subA + "ValueMax.DS", TempC.Item2);
                bson.SetElement(subA + "ValueMax.U", i18nManager.GetUnitId(TempA.Item3));

                // The range entries take the user's A range, not the sensor limits.
                bson.SetElement(subA + "ValueRangeMin.C", MinrangeA);
                bson.SetElement(subA + "ValueRangeMin.U", i18nManager.GetUnitId(TempA.Item3));

                bson.SetElement(subA + "ValueRangeMax.C", MaxrangeA);
                bson.SetElement(subA + "ValueRangeMax.U", i18nManager.GetUnitId(TempA.Item3));

                bson.SetElement(subA + "PointId.C", PointId);

                bson.SetElement(subA + "ChannelOK.DS", A_Mask_BDS);
                bson.SetElement(subA + "ChannelOK.I", true);
                bson.SetElement(subA + "ChannelOK.IV", true);
            }

            if (ListChannelStateValues2.Count > 0)
            {
                // B's entries take VoltageA's unit: degrees Celsius for temperatures, volts for
                // voltage inputs and milliamperes for current inputs.
                bson.SetElement(subB + "Value.DS", VoltageA.Item2);
                bson.SetElement(subB + "Value.U", i18nManager.GetUnitId(VoltageA.Item3));
                bson.SetElement(subB + "Value.IV", true);

                bson.SetElement(subB + "ValueMin.DS", VoltageB.Item2);
                bson.SetElement(subB + "ValueMin.U", i18nManager.GetUnitId(VoltageA.Item3));

                bson.SetElement(subB + "ValueMax.DS", VoltageC.Item2);
                bson.SetElement(subB + "ValueMax.U", i18nManager.GetUnitId(VoltageA.Item3));

                // For voltage and current inputs these range entries are overwritten by the
                // process range just below.
                bson.SetElement(subB + "ValueRangeMin.C", MinrangeB);
                bson.SetElement(subB + "ValueRangeMin.U", i18nManager.GetUnitId(VoltageA.Item3));

                bson.SetElement(subB + "ValueRangeMax.C", MaxrangeB);
                bson.SetElement(subB + "ValueRangeMax.U", i18nManager.GetUnitId(VoltageA.Item3));
                bson.SetElement(subB + "PointId.C", PointId);

                bson.SetElement(subB + "ChannelOK.DS", B_Mask_BDS);
                bson.SetElement(subB + "ChannelOK.I", true);
                bson.SetElement(subB + "ChannelOK.IV", true);
            }
            // This block runs after the B values above and replaces the value, minimum, maximum
            // and range entries with the process value and the StartProcessValue..EndProcessValue
            // range.
            if (ProcValue != null)
            {
                
                bson.SetElement(subB + "Value.DS", ProcValue.Item2);
                bson.SetElement(subB + "Value.U", i18nManager.GetUnitId(ProcValue.Item3));
                bson.SetElement(subB + "Value.IV", true);

                bson.SetElement(subB + "ValueMin.DS", ProcValue2.Item2);
                bson.SetElement(subB + "ValueMin.U", i18nManager.GetUnitId(ProcValue.Item3));

                bson.SetElement(subB + "ValueMax.DS", ProcValue3.Item2);
                bson.SetElement(subB + "ValueMax.U", i18nManager.GetUnitId(ProcValue.Item3));

                bson.SetElement(subB + "ValueRangeMin.C", StartProcessValue);
                bson.SetElement(subB + "ValueRangeMin.U", i18nManager.GetUnitId(ProcValue.Item3));

                bson.SetElement(subB + "ValueRangeMax.C", EndProcessValue);
                bson.SetElement(subB + "ValueRangeMax.U", i18nManager.GetUnitId(ProcValue.Item3));
                bson.SetElement(subB + "PointId.C", PointId);
                bson.SetElement(subB + "ChannelOK.DS", B_Mask_BDS);
                bson.SetElement(subB + "ChannelOK.I", true);
                bson.SetElement(subB + "ChannelOK.IV", true);

                // The process unit key is stored in the basis info as "PROCESS_UNIT" plus the
                // channel number, for example PROCESS_UNIT2. GetMeasureSettings reads it back from
                // there. An empty key writes nothing.
                if (!string.IsNullOrEmpty(ProcValue.Item3))
                {
                    container.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, (byte)1).SetValue(String.Format("{0}{1}", PROCESS_UNIT, ChannelNo), ProcValue.Item3);
                }
            }
            
            // The changes are made on the document returned by GetStatusMetaData and are stored
            // only by this call.
            ProfileHelper.SetStatusMetaData(container, bson);
        }

        /// <summary>
        /// Registers a sub-channel's OK source as a log-event source and attaches the entered and
        /// left events to it. It is called once for each sub-channel that gets a widget.
        /// </summary>
        private void AddCokChangedLogEvents(AtgContainer container, BsonParser.BsonDocument bson, BlockAddress measurementOkSource, LogChannelType logChannelType)
        {
            // The address returned by the container registration is what both document entries
            // refer to.
            var tempProcCokAddress = LogEvtHelper.AddLogEvt(container, measurementOkSource);
            // Each sub-channel's OK source gets one log event when the channel becomes OK and one
            // when it leaves OK, both on the given log channel type.
            LogEvtHelper.AddLogEvt(bson, tempProcCokAddress, (byte)2, logChannelType, CommonDeviceInterface.LogEvent.LogEventDefs.TP_ENTERED_CHANNEL_OK.Id, 1, 0);
            LogEvtHelper.AddLogEvt(bson, tempProcCokAddress, (byte)3, logChannelType, CommonDeviceInterface.LogEvent.LogEventDefs.TP_LEFT_CHANNEL_OK.Id, 2, 0);
        }

        /// <summary>
        /// Writes one COK flags widget. A head flag is driven by the sub-channel's mask source,
        /// followed by the bypass, sensor, card-health and optional CJC flags. suffix is "A" or
        /// "B".
        /// </summary>
        private void AddSubChanOKWidget(BsonDocument bson, BlockDataSource CokBDSB, BlockDataSource SensorNokBDS, BlockDataSource CardHealthBDS, string suffix, BlockDataSource cjcBlockDataSource, string cjcDisplayName, bool suffixInCOK = true)
        {
            var ssc = new SystemStateConst();

            // The widget path is always built from SubChanA's GUI path. A and B widgets differ
            // only by the COK suffix.
            String path = SubChanA.MetaDataGuiPath + ".Widgets.COK" + suffix;

            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, path, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            if (suffixInCOK)
            {
                // The suffix becomes parameter 0 of the translated name, for example "A" for
                // lblChannelOk_X.
                bson.SetElement(path + ".Name.TT", "lblChannelOk_X");
                bson.SetElement(path + ".Name.TTP0", suffix);
            }
            else
            {
                bson.SetElement(path + ".Name.TT", "lblChannelOk");
            }
            // A set state shows "ChNotOk" and a clear state "Ok". The head flag and every sub-flag
            // use the same colour pair.
            bson.SetElement(path + ".HeadFlag.TrueColor.C", "ChNotOk");
            bson.SetElement(path + ".HeadFlag.FalseColor.C", "Ok");
            bson.SetElement(path + ".HeadFlag.State.DS", CokBDSB);
            // Flags are numbered from 1: 1 is bypass, 2 is the sensor, 3 is card health, and 4 is
            // CJC, present only when a CJC source is given.
            var i = 1;
            var flagIndex = "" + i;
            // Flag 1 is filled through the overridable AddBypassWidget.
            AddBypassWidget(bson, path, ssc, flagIndex);
            i++;
            flagIndex = "" + i;
            // The sensor flag always carries the letter, even when the widget name leaves it out.
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagIndex) + ".TT", "lblSensor_X");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagIndex) + ".TTP0", suffix);
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagIndex) + ".C", "ChNotOk");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagIndex) + ".C", "Ok");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagIndex) + ".DS", SensorNokBDS);
            
            i++;
            flagIndex = "" + i;
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagIndex) + ".TT", "lblCardHealth");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagIndex) + ".C", "ChNotOk");
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagIndex) + ".C", "Ok");
            // Card health uses the shared card-error source, which is the same for both
            // sub-channels.
            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagIndex) + ".DS", CardHealthBDS);
            // With a CJC source the widget has four flags; without one it has three.
            if (cjcBlockDataSource != null)
            {
                i++;
                flagIndex = "" + i;
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagIndex) + ".TT", "lblCJC_OK");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagIndex) + ".TTP0", cjcDisplayName);
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagIndex) + ".C", "ChNotOk");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagIndex) + ".C", "Ok");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagIndex) + ".DS", cjcBlockDataSource);
            }
        }

        /// <summary>
        /// Subclasses can replace the bypass flag. It must still fill exactly the flag at indexStr,
        /// because the caller numbers the following flags after it.
        /// </summary>
        protected virtual void AddBypassWidget(BsonDocument bson, string cokWidgetPath, SystemStateConst ssc, string indexStr)
        {
            // The default bypass flag is labelled lblProtection and reads the BYPASS bit from the
            // system state block.
            bson.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexStr) + ".TT", "lblProtection");
            bson.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(indexStr) + ".C", "ChNotOk");
            bson.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(indexStr) + ".C", "Ok");
            bson.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(indexStr) + ".DS", DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.BYPASS));
        }

        /// <summary>
        /// Writes one status field per tuple under pathPrefix, in list order.
        /// </summary>
        private static void WriteChannelStatusFields(string pathPrefix, BsonDocument bson,
            List<Tuple<string, BlockDataSource, string, BlockDataSource>> dataSources)
        {
            // Field indices start at 1 and follow list order. The fourth tuple item is the
            // validity source of each field.
            var i = 1;
            String index = "" + i;

            foreach (var dataSource in dataSources)
            {
                // Item1 is the label key, Item2 the value source, Item3 the unit key and Item4 the
                // validity source. The unit entry is written last.
                bson.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", dataSource.Item1);
                bson.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + ".DS", dataSource.Item2);
                bson.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(index) + ".DS", dataSource.Item4);
                bson.SetElement(pathPrefix + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(index) + ".C", dataSource.Item3);

                // Pre-increment, so after the first field the index becomes "2".
                index = "" + ++i;
            }
        }

        /// <summary>
        /// Writes at most one trend widget for the sub-channel named by index.
        /// </summary>
        private void WriteChannelTrendWidgets(BsonDocument bson,
          IEnumerable<AbstractScalarSource> _dataSources, char index)
        {
            String path = "";
            // Off placeholders are skipped. If several numeric sources are present, they share one
            // path, and the last one written wins.
            foreach (var dataSource in _dataSources.OfType<NumericScalarSource>().Where(s => !(s is OffScalarSource)))
            {
                // For example, channel 2 with index 'A' writes under
                // "GUI.Channels.2.TimeDataWidgets.TrendA".
                path = String.Format("GUI.Channels.{0}",ChannelNo) + ".TimeDataWidgets.Trend" + index;
                bson.SetElement(path + ".UIType.Name.C", "Trend");
                bson.SetElement(path + ".UIType.Version.C", 1);
                bson.SetElement(path + ".UIPriority.C", 3);
                // index is a char, so 10 + index adds its character code. 'A' gives 75 and 'B'
                // gives 76, which keeps A's trend before B's.
                bson.SetElement(path + ".UIOrder.C", 10+index);

                // The name key is whatever UpdateScalarSources or the constructor set, such as
                // lblTemperatureValueA or lblProcess.
                bson.SetElement(path + ".Name.TT", dataSource.DisplayNameStringId);
                bson.SetElement(path + ".UnitId.C", dataSource.UnitId);
                // These ranges are the values UpdateRanges last pushed into the source.
                bson.SetElement(path + ".ValueRangeMin.C", dataSource.RangeMin);
                bson.SetElement(path + ".ValueRangeMax.C", dataSource.RangeMax);

                bson.SetElement(path + ".Value.DS", dataSource.ValueSource);
                // Scale and Offset are not assigned in this class, so the sources' own values are
                // written.
                bson.SetElement(path + ".Value.S", dataSource.Scale);
                bson.SetElement(path + ".Value.O", dataSource.Offset);
                // TD is written as a fixed 100 for every trend.
                bson.SetElement(path + ".Value.TD", 100);
            }
        }

        /// <summary>
        /// Programs the card's status-manager slots for both measuring channels and gives the
        /// sub-channels matching not-OK sources. It reads Inputtype and the sensors as
        /// SetSensorSettings left them.
        /// </summary>
        private void WriteStatusManagerToContainer(AtgContainer configContainer, uint cjcMask)
        {
            var blk = configContainer.GetBlock<StatusManager>(_ba_StatusManager);
            uint A_mask = GetChannelNOkMask(MeasureChannelNoA);
            uint B_mask = GetChannelNOkMask(MeasureChannelNoB);
            // A CJC mask is added only for thermocouple input types. It goes to A for TC_RTD and
            // TC_TC, and to B only for TC_TC, because B is an RTD in TC_RTD. This mirrors the mask
            // logic in WriteMetadataToContainer, so the status manager and the screens agree.
            if (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC /* only at tc valid*/)
            {
                A_mask |= cjcMask;
            }
            if (Inputtype == InputType.TC_TC)
            {
                B_mask |= cjcMask;
            }
            // Internalstate is zero-based while the measuring channel numbers start at 1. For
            // example, channel 2 sub-channel A (measuring channel 3) writes slot 2, and B
            // (measuring channel 4) writes slot 3.
            blk.Internalstate[MeasureChannelNoA - 1].Expectationvalue = 0;
            // An expectation value of 0 combined with the mask lists the status bits that count
            // against this measuring channel.
            blk.Internalstate[MeasureChannelNoA - 1].Internalstatusmask = (int)A_mask;

            blk.Internalstate[MeasureChannelNoB - 1].Expectationvalue = 0;
            blk.Internalstate[MeasureChannelNoB - 1].Internalstatusmask = (int)B_mask;
            // The sub-channels get the same masks as the status manager, so their not-OK state
            // follows the same bits.
            SubChanA.MeasurementNotOkBlockDataSource = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, A_mask);
            SubChanB.MeasurementNotOkBlockDataSource = DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, B_mask);
        }

        /// <summary>
        /// The general error and bypass bits are always part of the mask. The per-sensor NOK bit is
        /// added only for an active, non-Off sensor. Odd measuring channels test sensor A and even
        /// ones test sensor B. For example, channel 5 with a thermocouple on A yields the base bits
        /// plus SENSOR_IDX5_NOK.
        /// </summary>
        public virtual uint GetChannelNOkMask(int channelNo)
        {
            SystemStateConst c = new SystemStateConst();
            UInt32 mask = 0;
            mask     |= c.SW_ERR;
            mask     |= c.HW_ERR;
            mask     |= c.STATUS_NOT_OPERATIONAL;
            mask     |= c.TEMP_SHUTDOWN;
            // Bypass is included, so a bypassed channel reports not OK.
            mask     |= c.BYPASS;
            // For example, channel 2 with the Off sensor on B yields only the five base bits.
            // Channels above 8 also get only the base bits.
            switch (channelNo)
            {
                case 1:
                    if (CheckCOK(SelectedSensorA))
                    {
                        mask |= c.SENSOR_IDX1_NOK;
                    }
                    break;
                case 2:
                    if (CheckCOK(SelectedSensorB))
                    {
                        mask |= c.SENSOR_IDX2_NOK;
                    }
                        break;
                case 3:
                    if (CheckCOK(SelectedSensorA))
                    {
                        mask |= c.SENSOR_IDX3_NOK;
                    }
                        break;
                case 4:
                    if (CheckCOK(SelectedSensorB))
                    {
                        mask |= c.SENSOR_IDX4_NOK;
                    }
                        break;
                case 5:
                    if (CheckCOK(SelectedSensorA))
                    {
                        mask |= c.SENSOR_IDX5_NOK;
                    }
                        break;
                case 6:
                    if (CheckCOK(SelectedSensorB))
                    {
                        mask |= c.SENSOR_IDX6_NOK;
                    }
                        break;
                case 7:
                    if (CheckCOK(SelectedSensorA))
                    {
                        mask |= c.SENSOR_IDX7_NOK;
                    }
                        break;
            case 8:
                    if (CheckCOK(SelectedSensorB))
                    {
                        mask |= c.SENSOR_IDX8_NOK;
                    }
                        break;
            }
            return mask;
        }

        /// <summary>
        /// Protected, so subclasses that override GetChannelNOkMask can reuse the same rule.
        /// </summary>
        protected bool CheckCOK(TemperatureSensor sensor)
        {
            // With the whole input off, no sensor contributes a NOK bit, even if a sensor object
            // is still selected.
            if (Inputtype == InputType.OFF)
            {
                return false;
            }

            return CheckSensorValid(sensor);
        }

        /// <summary>
        /// Stores the point id and the sensor selection, turns selections without usable sensors
        /// into OFF, and fills the SensorTempProcess block. The metadata is saved before each
        /// return, so the stored selection matches the model.
        /// </summary>
        private void SetSensorSettings(AtgContainer configContainer)
        {
            var statusBlock = ProfileHelper.GetStatusMetaData(configContainer);
            // The point id is stored per channel, for example PointId3 for channel 3, and read
            // back under the same key.
            configContainer.GetBlock<BasisInfo>(_ba_basisInfo).SetValue("PointId" + ChannelNo.ToString(), PointId);
            // The enum is stored as its int value and read back by a cast in GetSensorSettings.
            statusBlock.SetElement(String.Format(SELECTED_PRESET_INPUTTYPE_NEW, ChannelNo), (int)Inputtype);
            // Names and GUIDs are written even for Off sensors. A null sensor would throw here.
            statusBlock.SetElement(String.Format(SELECTED_SENSOR_A_NEW, ChannelNo), SelectedSensorA.Name);
            statusBlock.SetElement(String.Format(SELECTED_SENSOR_A_GUID_NEW, ChannelNo), SelectedSensorA.ID.ToString());
            statusBlock.SetElement(String.Format(SELECTED_SENSOR_B_NEW, ChannelNo), SelectedSensorB.Name);
            statusBlock.SetElement(String.Format(SELECTED_SENSOR_B_GUID_NEW, ChannelNo), SelectedSensorB.ID.ToString());
            // Saved once already here, so the OFF path and the later returns keep at least this
            // state.
            ProfileHelper.SetStatusMetaData(configContainer, statusBlock);

            // With input type OFF, only the selection metadata is written. No sensor or
            // measurement parameter block is touched here.
            if (Inputtype != InputType.OFF)
            {
                // When neither sensor is valid, the channel is switched to OFF and both sensors
                // are set to the Off component. The metadata is rewritten before returning, so the
                // stored state matches the model after the write.
                if (!CheckSensorValid(SelectedSensorA) && !CheckSensorValid(SelectedSensorB))
                {
                    // Assigning Inputtype goes through its setter, which also reselects both
                    // sensors through the OFF filters and reruns UpdateScalarSources. The explicit
                    // lookups below then record the chosen Off sensors.
                    Inputtype = InputType.OFF;
                    statusBlock.SetElement(String.Format(SELECTED_PRESET_INPUTTYPE_NEW, ChannelNo), (int)Inputtype);
                    // SensorFilterA is evaluated after Inputtype was set to OFF. It therefore only
                    // admits Off sensors here.
                    SelectedSensorA = _componentDatabase.GetComponent<TemperatureSensorOff>((Func<TemperatureSensorOff, bool>)SensorFilterA).FirstOrDefault();
                    statusBlock.SetElement(String.Format(SELECTED_SENSOR_A_NEW, ChannelNo), SelectedSensorA.Name);
                    statusBlock.SetElement(String.Format(SELECTED_SENSOR_A_GUID_NEW, ChannelNo), SelectedSensorA.ID.ToString());
                    // The cast works because Func's parameter is contravariant, so a filter over
                    // TemperatureSensor also serves for TemperatureSensorOff. FirstOrDefault
                    // yields null if the database has no Off sensor, and the next line then
                    // throws.
                    SelectedSensorB = _componentDatabase.GetComponent<TemperatureSensorOff>((Func<TemperatureSensorOff, bool>)SensorFilterB).FirstOrDefault();
                    statusBlock.SetElement(String.Format(SELECTED_SENSOR_B_NEW, ChannelNo), SelectedSensorB.Name);
                    statusBlock.SetElement(String.Format(SELECTED_SENSOR_B_GUID_NEW, ChannelNo), SelectedSensorB.ID.ToString());
                    ProfileHelper.SetStatusMetaData(configContainer, statusBlock);
                    // Returning here skips the sensor block. SetMeasureSettings then sees OFF and
                    // fetches no measure block.
                    return;
                }
                // RTD and PROCESS use only sub-channel B. Sub-channel A is forced to the Off
                // sensor, and without a valid B sensor the channel falls back to OFF as above.
                if (Inputtype == InputType.RTD || Inputtype == InputType.PROCESS)
                {
                    SelectedSensorA = _componentDatabase.GetComponent<TemperatureSensorOff>((Func<TemperatureSensorOff, bool>)SensorFilterA).FirstOrDefault();
                    statusBlock.SetElement(String.Format(SELECTED_SENSOR_A_NEW, ChannelNo), SelectedSensorA.Name);
                    statusBlock.SetElement(String.Format(SELECTED_SENSOR_A_GUID_NEW, ChannelNo), SelectedSensorA.ID.ToString());
                    if (!CheckSensorValid(SelectedSensorB))
                    {
                        // Same fallback as above, except that A has already been set to the Off
                        // sensor.
                        Inputtype = InputType.OFF;
                        statusBlock.SetElement(String.Format(SELECTED_PRESET_INPUTTYPE_NEW, ChannelNo), (int)Inputtype);
                        SelectedSensorB = _componentDatabase.GetComponent<TemperatureSensorOff>((Func<TemperatureSensorOff, bool>)SensorFilterB).FirstOrDefault();
                        statusBlock.SetElement(String.Format(SELECTED_SENSOR_B_NEW, ChannelNo), SelectedSensorB.Name);
                        statusBlock.SetElement(String.Format(SELECTED_SENSOR_B_GUID_NEW, ChannelNo), SelectedSensorB.ID.ToString());
                        ProfileHelper.SetStatusMetaData(configContainer, statusBlock);
                        return;
                    }
                }
                // The sensor block is filled only after the selection metadata is final. Its
                // MeasType is derived from the sensors just decided on.
                ProfileHelper.SetStatusMetaData(configContainer, statusBlock);
                var sensor = configContainer.GetBlock<SensorTempProcess>(_ba_input);
                // GetSensorSettings rejects the block on load if this id differs from ChannelNo.
                sensor.Id = (short)ChannelNo;
                // GetMeasType runs on the final sensors. A later load fails unless the restored
                // sensors yield the same type again.
                sensor.Meastype = GetMeasType();

                // Only sub-channels with a real sensor get gain, supply and sensor-OK limits. The
                // load checks in GetSensorSettings expect exactly these values back.
                if (CheckSensorValid(SelectedSensorA))
                {
                    // PGA and supply come straight from the sensor component. Thermocouples get
                    // UA_0 from GetIDAC.
                    sensor.Subchanparaa.Inputgain = (SensorPGA)SelectedSensorA.PGA;
                    sensor.Subchanparaa.Supply = GetIDAC(SelectedSensorA);
                    sensor.Subchanparaa.Sensorok.Checkmethod = CheckMethod.WINDOW_OUTSIDE;
                    sensor.Subchanparaa.Sensorok.Hysteresis = 0;
                    // The sensor-OK window uses the sensor's voltage limits, the same limits
                    // written to the measure blocks.
                    sensor.Subchanparaa.Sensorok.Min = SelectedSensorA.MinVoltage;
                    sensor.Subchanparaa.Sensorok.Max = SelectedSensorA.MaxVoltage;
                }
                if (CheckSensorValid(SelectedSensorB))
                {
                    sensor.Subchanparab.Inputgain = (SensorPGA)SelectedSensorB.PGA;
                    sensor.Subchanparab.Supply = GetIDAC(SelectedSensorB);
                    sensor.Subchanparab.Sensorok.Checkmethod = CheckMethod.WINDOW_OUTSIDE;
                    sensor.Subchanparab.Sensorok.Hysteresis = 0;
                    sensor.Subchanparab.Sensorok.Min = SelectedSensorB.MinVoltage;
                    sensor.Subchanparab.Sensorok.Max = SelectedSensorB.MaxVoltage;
                }
            }
        }

        private MeasType GetMeasType()
        {
            // The order of these tests decides the measurement type. Single thermocouple on A wins
            // first, then single thermocouple on B, then two thermocouples, then RTD modes, then
            // the process input kinds. Reordering changes which MeasType is written to the device
            // and checked on load.
            if (!CheckSensorValid(SelectedSensorB) && SelectedSensorA is ThermocoupleSensor)
            {
                return MeasType.TC_A;
            }

            if (!CheckSensorValid(SelectedSensorA) && SelectedSensorB is ThermocoupleSensor)
            {
                return MeasType.TC_B;
            }

            if ((SelectedSensorA is ThermocoupleSensor) && (SelectedSensorB is ThermocoupleSensor))
            {
                return MeasType.TC_TC;
            }

            // For example, a thermocouple on A with a mode-2 RTD on B gives TC_RTD_2WIRE under
            // TC_RTD. The same sensors under RTD give RTD_2WIRE.
            if (SelectedSensorB is RTDSensor)
            {
                switch (((RTDSensor)SelectedSensorB).Mode)
                {
                    case 3:
                        return MeasType.RTD_3WIRE;

                    case 4:
                        return MeasType.RTD_4WIRE;

                    // Modes 3 and 4 are handled above. Any other mode above 2 leaves the switch
                    // and falls through to the process checks, ending at TC_TC. Mode 2 or lower
                    // becomes TC_RTD_2WIRE only with a valid thermocouple on A in TC_RTD; otherwise
                    // it becomes RTD_2WIRE.
                    default:
                        if (((RTDSensor)SelectedSensorB).Mode > 2)
                        {
                            break;
                        }
                        if (Inputtype == InputType.TC_RTD && CheckSensorValid(SelectedSensorA) && (SelectedSensorA is ThermocoupleSensor))
                        {
                            return MeasType.TC_RTD_2WIRE;
                        }
                        else
                        {
                            return MeasType.RTD_2WIRE;
                        }
                }
            }

            // Both voltage process inputs map to the same VOLT_0_10 type. The current inputs
            // are told apart below as AMPERE_0_20 and AMPERE_4_20.
            if (SelectedSensorB is U0_1VoltageProcessInput)
            {
                return MeasType.VOLT_0_10;
            }

            if (SelectedSensorB is U0_10VoltageProcessInput)
            {
                return MeasType.VOLT_0_10;
            }

            if (SelectedSensorB is I0_20CurrentProcessInput)
            {
                return MeasType.AMPERE_0_20;
            }

            if (SelectedSensorB is I4_20CurrentProcessInput)
            {
                return MeasType.AMPERE_4_20;
            }

            // Reached when no rule matched, including sensor combinations that none of the filters
            // offer.
            return MeasType.TC_TC;
        }

        private bool CheckSensorValid(TemperatureSensor sensor)
        {
            // Null and the Off placeholder both count as "no sensor"; the rest of the class relies
            // on this single rule.
            return (sensor != null) && !(sensor is TemperatureSensorOff);
        }

        /// <summary>
        /// An RTD's IDAC value is cast directly to the enum, so the two numbering schemes must line
        /// up. Every other sensor reports UA_0, and the load check compares against this same
        /// method.
        /// </summary>
        private IdacCurrentSetting GetIDAC(TemperatureSensor sensor)
        {
            if (sensor is RTDSensor)
            {
                return (IdacCurrentSetting)((RTDSensor)sensor).IDAC;
            }
            return IdacCurrentSetting.UA_0;
        }

        /// <summary>
        /// Fills the measure blocks that belong to the current input type. Sub-channels without a
        /// valid sensor fetch no block.
        /// </summary>
        private void SetMeasureSettings(AtgContainer configContainer)
        {
            // At most one of these blocks per sub-channel is fetched for any input type.
            MeasureTempTC a = null;
            MeasureTempTC b = null;
            MeasureTempRTD RTDB = null;
            MeasureProcess measureProcess =null;

            // Blocks are fetched only for sub-channels with a valid sensor. The Set... helpers
            // skip null blocks, so unused sub-channels keep their container contents.
            switch (Inputtype)
            {
                case InputType.TC_TC:
                    a = CheckSensorValid(SelectedSensorA) ? configContainer.GetBlock<MeasureTempTC>(_ba_measurea) : null;
                    b = CheckSensorValid(SelectedSensorB) ? configContainer.GetBlock<MeasureTempTC>(_ba_measureb) : null;
                    break;

                case InputType.TC_RTD:
                    a = CheckSensorValid(SelectedSensorA) ? configContainer.GetBlock<MeasureTempTC>(_ba_measurea) : null;
                    RTDB = CheckSensorValid(SelectedSensorB) ? configContainer.GetBlock<MeasureTempRTD>(_ba_measureb) : null;
                    break;

                case InputType.RTD:
                    RTDB = CheckSensorValid(SelectedSensorB) ? configContainer.GetBlock<MeasureTempRTD>(_ba_measureb) : null;
                    break;

                case InputType.PROCESS:
                    // The process configuration lives at entry 6 of measuring channel B.
                    // Temperature measurement uses entry 1.
                    measureProcess = CheckSensorValid(SelectedSensorB) ? configContainer.GetBlock<MeasureProcess>(_ba_ProcessValueB) : null;
                    break;

                case InputType.OFF:
                default:
                    break;
            }

            // All three helpers run every time. Each one ignores a null block.
            SetMeasurementTCSettings(a, b);
            SetMeasurementRTDSettings(RTDB);
            SetMeasurementProcessSettings(measureProcess);
        }

        private void SetMeasurementTCSettings(MeasureTempTC tca, MeasureTempTC tcb)
        {
            if (tca != null)
            {
                // A reads entry 1 of the channel's input component. The load check expects exactly
                // this address.
                tca.Datasource = _ba_inputA;
                // The component's integer sensor type is cast to the enum. On load, a block that
                // still holds the enum default counts as never configured.
                tca.Datasourcetype = (TempProcessSensorType)SelectedSensorA.SensorType;
                tca.Voltagerange.Checkmethod = CheckMethod.WINDOW_OUTSIDE;
                tca.Voltagerange.Hysteresis = 0;
                tca.Voltagerange.Min = SelectedSensorA.MinVoltage;
                tca.Voltagerange.Max = SelectedSensorA.MaxVoltage;
                tca.Temperatureoffset = TempoffsetA;
                // The reset address is a static field of TempProcDigitalInViewModel, shared by
                // every measure kind in this class.
                tca.Resetminmax = TempProcDigitalInViewModel._ba_FunctionResetMaxTemp;
                tca.Deltatemp = DEFAULT_DELTA_TEMP;
                tca.Burnoutcounter = DEFAULT_BURNOUT_COUNTER;
                // The measuring range is the user's A range, not the sensor limits.
                tca.Startvaluemeasuringrange = MinrangeA;
                tca.Endvaluemeasuringrange = MaxrangeA;
            }

            if (tcb != null)
            {
                // B mirrors A on input entry 2, using B's sensor, offset and range.
                tcb.Datasource = _ba_inputB;
                tcb.Datasourcetype = (TempProcessSensorType)SelectedSensorB.SensorType;
                tcb.Voltagerange.Checkmethod = CheckMethod.WINDOW_OUTSIDE;
                tcb.Voltagerange.Hysteresis = 0;
                tcb.Voltagerange.Min = SelectedSensorB.MinVoltage;
                tcb.Voltagerange.Max = SelectedSensorB.MaxVoltage;
                tcb.Temperatureoffset = TempoffsetB;
                tcb.Resetminmax = TempProcDigitalInViewModel._ba_FunctionResetMaxTemp;
                tcb.Deltatemp = DEFAULT_DELTA_TEMP;
                tcb.Burnoutcounter = DEFAULT_BURNOUT_COUNTER;
                tcb.Startvaluemeasuringrange = MinrangeB;
                tcb.Endvaluemeasuringrange = MaxrangeB;
            }
        }

        /// <summary>
        /// Fills the same fields as a thermocouple block, except that no burnout counter is
        /// written.
        /// </summary>
        private void SetMeasurementRTDSettings(MeasureTempRTD rtdb)
        {
            if (rtdb != null)
            {
                rtdb.Datasource = _ba_inputB;
                rtdb.Datasourcetype = (TempProcessSensorType)SelectedSensorB.SensorType;
                rtdb.Voltagerange.Checkmethod = CheckMethod.WINDOW_OUTSIDE;
                rtdb.Voltagerange.Hysteresis = 0;
                rtdb.Voltagerange.Min = SelectedSensorB.MinVoltage;
                rtdb.Voltagerange.Max = SelectedSensorB.MaxVoltage;
                rtdb.Temperatureoffset = TempoffsetB;
                rtdb.Resetminmax = TempProcDigitalInViewModel._ba_FunctionResetMaxTemp;
                rtdb.Deltatemp = DEFAULT_DELTA_TEMP;
                rtdb.Startvaluemeasuringrange = MinrangeB;
                rtdb.Endvaluemeasuringrange = MaxrangeB;
            }
        }

        /// <summary>
        /// Writes no sensor type and no temperature offset. The voltage window still uses B's
        /// sensor limits, while MinrangeB and MaxrangeB go into the linearization table.
        /// </summary>
        private void SetMeasurementProcessSettings(MeasureProcess measureProcess)
        {
            if (measureProcess != null)
            {
                measureProcess.Datasource = _ba_inputB;
                measureProcess.Voltagerange.Checkmethod = CheckMethod.WINDOW_OUTSIDE;
                measureProcess.Voltagerange.Hysteresis = 0;
                measureProcess.Voltagerange.Min = SelectedSensorB.MinVoltage;
                measureProcess.Voltagerange.Max = SelectedSensorB.MaxVoltage;
                measureProcess.Resetminmax = TempProcDigitalInViewModel._ba_FunctionResetMaxTemp;
                // Zero point and gain are written as entered, with no range check at this point.
                measureProcess.Zeropoint = ZeroPoint;
                measureProcess.Gainfactor = GainFactor;
                measureProcess.Lin.Isenabled = true;
                // The table always has exactly two entries: (MinrangeB, StartProcessValue) and
                // (MaxrangeB, EndProcessValue). For example, a range of 4 to 20 with a process
                // range of 0 to 100 stores (4, 0) and (20, 100). The load check rejects any other
                // entry count.
                measureProcess.Lin.Noftablesentries = 2;
                measureProcess.Lin.Linentry[0].Valuevoltage = MinrangeB;
                measureProcess.Lin.Linentry[0].Valuedisplacement = StartProcessValue;
                measureProcess.Lin.Linentry[1].Valuevoltage = MaxrangeB;
                measureProcess.Lin.Linentry[1].Valuedisplacement = EndProcessValue;
            }
        }

        public void ReadFromContainer(AtgContainer configContainer)
        {
            // Sensors must be restored before the measure blocks, because the measure checks
            // compare block contents against the selected sensors. UpdateRanges and SetOriginals
            // come last, so loaded values count as the unchanged baseline and HasChanges stays
            // false.
            GetSensorSettings(configContainer);
            GetMeasureSettings(configContainer);
            UpdateRanges();
            _changeDetector.SetOriginals();
        }

        private void GetSensorSettings(AtgContainer configContainer)
        {
            var configBInfo = configContainer.GetBlock<BasisInfo>(_ba_basisInfo);
            var statusBlock = ProfileHelper.GetStatusMetaData(configContainer);
            // A missing point-id entry yields "" rather than keeping the current value.
            PointId = configBInfo.PathExist("PointId" + ChannelNo.ToString()) ? configBInfo.GetValue<string>("PointId" + ChannelNo.ToString()) : "";
            // A missing input-type entry falls back to the enum value 5.
            Inputtype = (InputType)statusBlock.GetElementValueOrFallback<int>(String.Format(SELECTED_PRESET_INPUTTYPE_NEW, ChannelNo), 5);

            // For OFF no sensor block is read. The sensors are whatever the Inputtype setter
            // picked through the OFF filters when the type changed, or they stay as they were.
            if (Inputtype != InputType.OFF)
            {
                var sensor = configContainer.GetBlock<SensorTempProcess>(_ba_input);
                // The sensor block must carry this channel's number. A mismatch means the
                // container does not belong to this channel, and loading stops with an exception.
                if (sensor.Id != ChannelNo)
                {
                    throw new ProfileConstandException("sensor.Id");
                }

                // The sensor setters reset the ranges to the sensor limits here.
                // GetMeasureSettings later overwrites them with the stored ranges.
                SelectedSensorA = GetSelectedSensor(statusBlock, SELECTED_SENSOR_A_GUID_NEW, SELECTED_SENSOR_A_NEW, ChannelNo);
                SelectedSensorB = GetSelectedSensor(statusBlock, SELECTED_SENSOR_B_GUID_NEW, SELECTED_SENSOR_B_NEW, ChannelNo);
                // All consistency checks on load are skipped while ProfileHelper.checkInactive()
                // is true. In that case only the values are taken over.
                if (!ProfileHelper.checkInactive() && sensor.Meastype != GetMeasType())
                {
                    throw new ProfileConstandException("sensor.MeasType");
                }
                // These checks mirror the values SetSensorSettings writes for a valid sensor. Each
                // mismatch names the offending field in the exception.
                if (CheckSensorValid(SelectedSensorA) && !ProfileHelper.checkInactive())
                {
                    if (sensor.Subchanparaa.Inputgain != (SensorPGA)SelectedSensorA.PGA)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Inputgain");
                    }

                    if (sensor.Subchanparaa.Supply != GetIDAC(SelectedSensorA))
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Supply");
                    }

                    if (sensor.Subchanparaa.Sensorok.Checkmethod != CheckMethod.WINDOW_OUTSIDE)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Sensorok.Checkmethod");
                    }

                    if (sensor.Subchanparaa.Sensorok.Hysteresis != 0)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Sensorok.Hysteresis");
                    }

                    if (sensor.Subchanparaa.Sensorok.Min != SelectedSensorA.MinVoltage)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Sensorok.Min");
                    }

                    if (sensor.Subchanparaa.Sensorok.Max != SelectedSensorA.MaxVoltage)
                    {
                        throw new ProfileConstandException("sensor.Subchanparaa.Sensorok.Max");
                    }
                }
                // B gets the same six checks against SelectedSensorB.
                if (CheckSensorValid(SelectedSensorB) && !ProfileHelper.checkInactive())
                {
                    if (sensor.Subchanparab.Inputgain != (SensorPGA)SelectedSensorB.PGA)
                    {
                        throw new ProfileConstandException("sensor.Subchanparab.Inputgain");
                    }

                    if (sensor.Subchanparab.Supply != GetIDAC(SelectedSensorB))
                    {
                        throw new ProfileConstandException("sensor.Subchanparab.Supply");
                    }

                    if (sensor.Subchanparab.Sensorok.Checkmethod != CheckMethod.WINDOW_OUTSIDE)
                    {
                        throw new ProfileConstandException("sensor.Subchanparab.Sensorok.Checkmethod");
                    }

                    if (sensor.Subchanparab.Sensorok.Hysteresis != 0)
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
        /// MeasureChannelNo fills the {0} of both key templates. The callers pass ChannelNo.
        /// </summary>
        private TemperatureSensor GetSelectedSensor(BsonDocument bsondoc, string id, string name, byte MeasureChannelNo)
        {
            string Name = null;
            // The stored name is used for the lookup only when the GUID entry is empty or missing.
            // A stored GUID alone then identifies the sensor. A malformed GUID string makes
            // Guid.Parse throw.
            if (Guid.Parse(bsondoc.GetElementValueOrFallback<string>(String.Format(id, MeasureChannelNo), Guid.Empty.ToString())) == Guid.Empty)
            {
                Name = bsondoc.GetElementValueOrFallback<string>(String.Format(name, MeasureChannelNo), null);
            }
            // With a non-empty GUID, Name stays null and the lookup relies on the GUID alone.
            TemperatureSensor sensor = _componentDatabase.GetComponent<TemperatureSensor>(
              Guid.Parse(bsondoc.GetElementValueOrFallback<string>(String.Format(id, MeasureChannelNo), Guid.Empty.ToString())), Name);
            // An unknown sensor does not fail the load. It falls back to the first Off sensor, so
            // callers get a non-null value whenever the database holds an Off sensor.
            if (sensor == null)
            {
                sensor = _componentDatabase.GetComponent<TemperatureSensor>((Func<TemperatureSensor, bool>)(x => x is TemperatureSensorOff)).FirstOrDefault();
            }
            return sensor;
        }

        /// <summary>
        /// Unlike SetMeasureSettings, the blocks are fetched whether or not a sensor is valid. The
        /// helpers decide from the block contents whether to read them.
        /// </summary>
        private void GetMeasureSettings(AtgContainer configContainer)
        {
            MeasureTempTC a = null;
            MeasureTempTC b = null;
            MeasureTempRTD rtdb = null;
            MeasureProcess measureProcess = null;

            switch (Inputtype)
            {
                case InputType.TC_TC:
                    a = configContainer.GetBlock<MeasureTempTC>(_ba_measurea);
                    b = configContainer.GetBlock<MeasureTempTC>(_ba_measureb);
                    break;

                case InputType.TC_RTD:
                    a = configContainer.GetBlock<MeasureTempTC>(_ba_measurea);
                    rtdb = configContainer.GetBlock<MeasureTempRTD>(_ba_measureb);
                    break;

                case InputType.RTD:
                    rtdb = configContainer.GetBlock<MeasureTempRTD>(_ba_measureb);
                    break;

                case InputType.PROCESS:
                    measureProcess = configContainer.GetBlock<MeasureProcess>(_ba_ProcessValueB);
                    break;

                case InputType.OFF:
                default:
                    break;
            }

            // Runs after GetSensorSettings, so the checks compare against the restored sensors.
            GetMeasurementTCSettings(a, b);
            GetMeasurementRTDSettings(rtdb);
            GetMeasurementProcessSettings(measureProcess);

            // The process unit lives in the same card-wide metadata block as the point ids.
            var bInfo = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, (byte)1);
            var processUnitPath = String.Format("{0}{1}", PROCESS_UNIT, ChannelNo);
            // Without the entry, the current ProcessUnit stays, for example the "unit_none"
            // default.
            if (bInfo.PathExist(processUnitPath))
            {
                // An unknown stored unit key sets ProcessUnit to null. GetProcessUnit and
                // UpdateRanges handle that case.
                ProcessUnit = TheUnits.FirstOrDefault(u => u.UnitKey.Equals(bInfo.GetValue<string>(processUnitPath)));
            }
        }

        private void GetMeasurementTCSettings(MeasureTempTC tca, MeasureTempTC tcb)
        {
            // A block whose Datasourcetype is still the default is treated as never configured. It
            // is neither checked nor read, so the current ranges and offset stay in place.
            if (tca != null && tca.Datasourcetype != default(TempProcessSensorType))
            {
                // With the checks inactive, values are taken over even from blocks that disagree
                // with the selected sensor.
                if (!ProfileHelper.checkInactive())
                {
                    if (tca.Datasource != _ba_inputA)
                    {
                        throw new ProfileConstandException("tca.Datasource");
                    }

                    if ((int)tca.Datasourcetype != SelectedSensorA.SensorType)
                    {
                        throw new ProfileConstandException("tca.Datasourcetype");
                    }

                    if (tca.Voltagerange.Checkmethod != CheckMethod.WINDOW_OUTSIDE)
                    {
                        throw new ProfileConstandException("tca.Voltagerange.Checkmethod");
                    }

                    if (tca.Voltagerange.Hysteresis != 0)
                    {
                        throw new ProfileConstandException("tca.Voltagerange.Hysteresis");
                    }

                    if (tca.Voltagerange.Min != SelectedSensorA.MinVoltage)
                    {
                        throw new ProfileConstandException("tca.Voltagerange.Min");
                    }

                    if (tca.Voltagerange.Max != SelectedSensorA.MaxVoltage)
                    {
                        throw new ProfileConstandException("tca.Voltagerange.Max");
                    }

                    if (tca.Resetminmax != TempProcDigitalInViewModel._ba_FunctionResetMaxTemp)
                    {
                        throw new ProfileConstandException("tca.Resetminmax");
                    }

                    if (tca.Deltatemp != DEFAULT_DELTA_TEMP)
                    {
                        throw new ProfileConstandException("tca.Deltatemp");
                    }

                    if (tca.Burnoutcounter != DEFAULT_BURNOUT_COUNTER)
                    {
                        throw new ProfileConstandException("tca.Burnoutcounter");
                    }
                }
                // Reached only after every active check passed. The setters also refresh SubChanA
                // and the trend ranges.
                MinrangeA = tca.Startvaluemeasuringrange;
                MaxrangeA = tca.Endvaluemeasuringrange;
                TempoffsetA = tca.Temperatureoffset;
            }

            // B follows the same rules, checked against SelectedSensorB and input entry 2.
            if (tcb != null && tcb.Datasourcetype != default(TempProcessSensorType))
            {
                if (!ProfileHelper.checkInactive())
                {
                    if (tcb.Datasource != _ba_inputB)
                    {
                        throw new ProfileConstandException("tcb.Datasource");
                    }

                    if ((int)tcb.Datasourcetype != SelectedSensorB.SensorType)
                    {
                        throw new ProfileConstandException("tcb.Datasourcetype");
                    }

                    if (tcb.Voltagerange.Checkmethod != CheckMethod.WINDOW_OUTSIDE)
                    {
                        throw new ProfileConstandException("tcb.Voltagerange.Checkmethod");
                    }

                    if (tcb.Voltagerange.Hysteresis != 0)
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
                MinrangeB = tcb.Startvaluemeasuringrange;
                MaxrangeB = tcb.Endvaluemeasuringrange;
                TempoffsetB = tcb.Temperatureoffset;
            }
        }

        /// <summary>
        /// Same as the thermocouple reader, without the burnout-counter check.
        /// </summary>
        private void GetMeasurementRTDSettings(MeasureTempRTD rtdb)
        {
            if (rtdb != null && rtdb.Datasourcetype != default(TempProcessSensorType))
            {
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

                    if (rtdb.Voltagerange.Checkmethod != CheckMethod.WINDOW_OUTSIDE)
                    {
                        throw new ProfileConstandException("rtdb.Voltagerange.Checkmethod");
                    }

                    if (rtdb.Voltagerange.Hysteresis != 0)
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
                // The RTD values feed B's range and offset through the same setters as a
                // thermocouple on B.
                MinrangeB = rtdb.Startvaluemeasuringrange;
                MaxrangeB = rtdb.Endvaluemeasuringrange;
                TempoffsetB = rtdb.Temperatureoffset;
            }
        }

        /// <summary>
        /// Has no default-type guard, so any fetched MeasureProcess block is checked and read.
        /// </summary>
        private void GetMeasurementProcessSettings(MeasureProcess measureProcess)
        {
            if (measureProcess != null)
            {
                if (!ProfileHelper.checkInactive())
                {
                    if (measureProcess.Datasource != _ba_inputB)
                    {
                        throw new ProfileConstandException("measureProcess.Datasource");
                    }
                    if (measureProcess.Voltagerange.Checkmethod != CheckMethod.WINDOW_OUTSIDE)
                    {
                        throw new ProfileConstandException("measureProcess.Voltagerange.Checkmethod");
                    }
                    if (measureProcess.Voltagerange.Hysteresis != 0)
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

                    // The table must be enabled and hold exactly two entries, matching what
                    // SetMeasurementProcessSettings writes.
                    if (!measureProcess.Lin.Isenabled)
                    {
                        throw new ProfileConstandException("measureProcess.Lin.Isenabled");
                    }

                    if (measureProcess.Lin.Noftablesentries != 2)
                    {
                        throw new ProfileConstandException("measureProcess.Lin.Noftablesentries");
                    }
                }
                // The two linearization entries carry the B range as voltages and the process
                // range as displayed values. They are read back into the same properties
                // SetMeasurementProcessSettings wrote them from.
                MinrangeB = measureProcess.Lin.Linentry[0].Valuevoltage;
                // MinrangeB is read before StartProcessValue, so SubChanB.StartProcessValue ends
                // with the process start, as after a sensor change.
                StartProcessValue = measureProcess.Lin.Linentry[0].Valuedisplacement;
                MaxrangeB = measureProcess.Lin.Linentry[1].Valuevoltage;
                EndProcessValue = measureProcess.Lin.Linentry[1].Valuedisplacement;
                // Zero point and gain are taken over without any check.
                ZeroPoint = measureProcess.Zeropoint;
                GainFactor = measureProcess.Gainfactor;
            }
        }

        /// <summary>
        /// Creates the single input config group. It receives the group patterns, the resource
        /// name, the channel's display key, the overview column, the channel cast to ChannelEnum
        /// and the sensor command.
        /// </summary>
        protected void InitConfigGroups()
        {
            _configGroups = new List<ProfileConfigGroup>();

            // (ChannelEnum)ChannelNo converts the number directly, so channel 3 becomes the
            // ChannelEnum value 3.
            WendyDavConfigGroup commonconfigGroup = new WendyDavConfigGroup(this, INPUT_GROUP, INPUT_GROUP_CUSTOM, "GalveTo",
                DisplayNameStringId_Key, OverviewColumn.Input, (ChannelEnum)ChannelNo, GroupType.SensorInput, ConfigParaSelectCmd);
            _configGroups.Add(commonconfigGroup);
        }

        public string DisplayNameStringId_Key
        {
            get
            {
                // Channel 3 gives "lblSensorInput3". Any number outside 1 to 4 gets the generic
                // key.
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
                    default: return "lblSensorInput";
                }
            }
        }

        /// <summary>
        /// Built lazily on first access, after the command exists.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    InitConfigGroups();
                }

                return _configGroups;
            }
        }

        [Important(true)]
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Input")]
        [Order(5)]
        public string PointId
        {
            get
            {
                return _pointId;
            }
            set
            {
                // There is no equality check. Every set notifies, and the change detector decides
                // whether it counts as a change.
                _pointId = value;
                RaisePropertyChanged("PointId");
            }
        }

        /// <summary>
        /// The allowed range here is 0..3, while the load fallback uses 5.
        /// </summary>
        [Important(true)]
        [Order(10)]
        [Group("Input")]
        [DisplayName("lblInputtype")]
        [Description("lblSelectionoftempsensor")]
        [RangeValidator(Min = "0", Max = "3")]
        [Active("true")]
        public InputType Inputtype
        {
            get
            {
                return _Inputtype;
            }
            set
            {
                // Setting the current type again does nothing, so the sensors are not reselected
                // and the user's ranges stay.
                if (_Inputtype != value)
                {
                    // A type change replaces both sensors with the first component matching the
                    // new filters, resetting their ranges through the sensor setters. The filter
                    // change notifications are raised before the lookup, so bound views refresh
                    // with the new filters.
                    _busyIndicator.DoBusyAction(() =>
                    {
                        _Inputtype = value;
                        // The sub-channels get the new type before their sensors are replaced, so
                        // they already see it when that happens.
                        SubChanA.Inputtype = value;
                        SubChanB.Inputtype = value;
                        RaisePropertyChanged("Inputtype");
                        RaisePropertyChanged("SensorFilterA");
                        RaisePropertyChanged("SensorFilterB");
                        // The sensor setters reset the ranges and the process range from the newly
                        // chosen sensors. FirstOrDefault leaves null when no component matches.
                        SelectedSensorA = _componentDatabase.GetComponent<TemperatureSensor>(SensorFilterA).FirstOrDefault();
                        SelectedSensorB = _componentDatabase.GetComponent<TemperatureSensor>(SensorFilterB).FirstOrDefault();
                        // Runs again after both sensors are set, because a sensor setter skips its
                        // rebuild when the sensor stays the same while the type changed.
                        UpdateScalarSources();
                    });
                }
            }
        }

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get
            {
                // The handler dispatches on ActionHookEvent.ActionKey, which matches the
                // ActionHook keys on SensorA and SensorB.
                return _configParaSelectCmd;
            }
            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckAnalyseRangeA()
        {
            CheckResult checkResult = null;
            // Returns null when there is nothing to report. For example, MinrangeA 100 with
            // MaxrangeA 50 under TC_TC with a thermocouple on A reports an error. Equal values
            // also fail because of >=.
            if (MinrangeA >= MaxrangeA)
            {
                if (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC)
                {
                    if (CheckSensorValid(SelectedSensorA))
                    {
                        // Only checked while sub-channel A is in use with a real sensor. An
                        // inverted A range on other input types is not reported.
                        checkResult = GetCheckResult(() => MaxrangeA, () => MinrangeA);
                    }
                }
            }
            return checkResult;
        }

        [CrossCheckMethod]
        public CheckResult CheckAnalyseRangeB()
        {
            CheckResult checkResult = null;
            if (MinrangeB >= MaxrangeB)
            {
                // Any non-OFF type with a real B sensor is checked, so under PROCESS this covers
                // B's signal range.
                if (Inputtype != InputType.OFF && CheckSensorValid(SelectedSensorB))
                {
                    checkResult = GetCheckResult(() => MaxrangeB, () => MinrangeB);
                }
            }
            return checkResult;
        }

        [CrossCheckMethod]
        public CheckResult CheckProcessValueRange()
        {
            CheckResult checkResult = null;
            if (StartProcessValue >= EndProcessValue)
            {
                // Only PROCESS checks the process range. Equal start and end values also fail.
                if (Inputtype == InputType.PROCESS && CheckSensorValid(SelectedSensorB))
                {
                    checkResult = GetCheckResult(() => EndProcessValue, () => StartProcessValue);
                }
            }
            return checkResult;
        }

        [CrossCheckMethod]
        public CheckResult CheckProcessUnit()
        {
            // Returns null unless the process fields are active, so the unit is not judged for
            // other input types.
            if (!PropsProcessBActive)
            {
                return null;
            }

            CheckResult checkResult = null;
            // This unit still loads but produces a deprecation warning whenever the process input
            // is active.
            if (ProcessUnit != null && ProcessUnit.UnitKey == "unit_millivolts_per_micrometer")
            {
                checkResult = new CheckResult();
                checkResult.Message = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblThisUnitIsDepcrecated"] as string;
                checkResult.Level = CheckLevel.Warn;
                // The attached property marks the ProcessUnit field as the one carrying the
                // warning.
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<UnitWrapper>(() => ProcessUnit));
            }
            return checkResult;
        }

        /// <summary>
        /// Builds a "first must be greater than second" message. Both properties are attached so
        /// that both fields are marked.
        /// </summary>
        private CheckResult GetCheckResult<T>(Expression<Func<T>> first, Expression<Func<T>> second)
        {
            var firstName = PropertyHelper.GetDisplayName(this, first, "GalveTo");
            var secondName = PropertyHelper.GetDisplayName(this, second, "GalveTo");

            // The display names fill {0} and {1} of lblMustBeGreaterThan in that order, so the
            // first expression names the value that must be larger.
            var result = new CheckResult
            {
                Message = String.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "GalveTo"),
                firstName, secondName),
                PropertyInfos =
                {
                    PropertyHelper.GetProperty(second),
                    PropertyHelper.GetProperty(first)
                }
            };
            return result;
        }

        [OrderAttribute(30)]
        [GroupAttribute("Input")]
        [DisplayName("lblMinanalyserangeA")]
        [Description("lblMinanalyserangedescA")]
        [RangeValidator(Min = "!GetLowerMinAnalyseRangeA", Max = "!GetUpperMinAnalyseRangeA")]
        [Active("!PropsAActive")]
        [Visible("!ChannelAActive")]
        [Unit("!GetAnalyseRangeUnit_A", "false")]
        public float MinrangeA
        {
            get
            {
                return _MinRangeA;
            }
            set
            {
                _MinRangeA = value;
                // Sub-channel A's process start/end mirrors its temperature range.
                SubChanA.StartProcessValue = value;
                RaisePropertyChanged("MinrangeA");
                // UpdateRanges runs on every assignment, so the A trend source always carries the
                // current range.
                UpdateRanges();
            }
        }
        [OrderAttribute(40)]
        [GroupAttribute("Input")]
        [DisplayName("lblMaxanalyserangeA")]
        [Description("lblMaxanalyserangedescA")]
        [RangeValidator(Min = "!GetLowerMaxAnalyseRangeA", Max = "!GetUpperMaxAnalyseRangeA")]
        [Active("!PropsAActive")]
        [Visible("!ChannelAActive")]
        [Unit("!GetAnalyseRangeUnit_A", "false")]
        public float MaxrangeA
        {
            get
            {
                return _MaxRangeA;
            }
            set
            {
                _MaxRangeA = value;
                // Sub-channel A's end value mirrors the maximum in the same way as the start value
                // mirrors the minimum.
                SubChanA.EndProcessValue = value;
                RaisePropertyChanged("MaxrangeA");
                UpdateRanges();
            }
        }
        [OrderAttribute(50)]
        [GroupAttribute("Input")]
        [DisplayName("lblTempoffsetA")]
        [Description("lblTempoffsetdescA")]
        [RangeValidator(Min = "-200", Max = "300")]
        [Active("!TempOffsetActive_A")]
        [Visible("!TempOffsetVisible_A")]
        [Unit("!GetAnalyseRangeUnit_A", "false")]
        public float TempoffsetA
        {
            get
            {
                return _TempOffsetA;
            }
            set
            {
                // Not part of any trend range. It only reaches the device through A's measure
                // block.
                _TempOffsetA = value;
                RaisePropertyChanged("TempoffsetA");
            }
        }

        [DisplayName("lblSensorA")]
        [Description("lblSensorA")]
        [GroupAttribute("Input")]
        [OrderAttribute(20)]
        [ReadOnly(true)]
        [Visible("!ChannelAActive")]
        [ActionHook("sensorBtnA", "...", "")]
        public string SensorA
        {
            get
            {
                // Read-only text for the field next to the sensor button. It shows NameNew, or ""
                // while no sensor is selected.
                if (_selectedSensorA == null)
                {
                    return "";
                }
                return _selectedSensorA.NameNew;
            }
        }

        public TemperatureSensor SelectedSensorA
        {
            get
            {
                return _selectedSensorA;
            }
            set
            {
                // Reassigning the same sensor does nothing, so ranges entered by the user survive
                // a reselection of the same sensor.
                if (_selectedSensorA != value)
                {
                    _selectedSensorA = value;
                    // The sub-channel is updated before the notifications, so handlers that read
                    // SubChanA already see the new sensor.
                    SubChanA.SelectedSensor = value;
                    RaisePropertyChanged("SelectedSensorA");
                    RaisePropertyChanged("SensorA");
                    // Defaults run before the sources, so the new ranges exist when
                    // UpdateScalarSources and UpdateRanges read them.
                    UpdatePropertyDefaults(_selectedSensorA, 'A');
                    UpdateScalarSources();
                    UpdateRanges();
                }
            }
        }

        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {

            // The keys match the ActionHook attributes on SensorA and SensorB. Any other key does
            // nothing.
            if (actionHookEvent.ActionKey == "sensorBtnA")
            {
                SelectSensorA();
            }
            if (actionHookEvent.ActionKey == "sensorBtnB")
            {
                SelectSensorB();
            }
        }

        public void SelectSensorA()
        {
            // The dialog offers sensors filtered for the current input type. A cancelled dialog
            // returns null and keeps the selection.
            var sensor = _componentSelectionService.ShowSelectionDialog(SelectedSensorA, SensorFilterA);
            if (sensor != null)
            {
                // The assignment runs inside the busy indicator, because the setter cascades into
                // defaults, sources and ranges.
                _busyIndicator.DoBusyAction(() => SelectedSensorA = sensor);
            }
        }

        [DisplayName("!SensorBDisplayName")]
        [Description("!SensorBDisplayName")]
        [GroupAttribute("Input")]
        [OrderAttribute(120)]
        [ReadOnly(true)]
        [ActionHook("sensorBtnB", "...", "")]
        public string SensorB
        {
            get
            {
                // Read-only text for B's sensor button field, or "" while no sensor is selected.
                if (_selectedSensorB == null)
                {
                    return "";
                }
                return _selectedSensorB.NameNew;
            }
        }

        public TemperatureSensor SelectedSensorB
        {
            get
            {
                return _selectedSensorB;
            }
            set
            {
                // Same cascade as SelectedSensorA. For B, UpdatePropertyDefaults also resets the
                // process range.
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

        public void SelectSensorB()
        {
            // Same flow as SelectSensorA, with B's filter, which decides the input kind.
            var sensor = _componentSelectionService.ShowSelectionDialog(SelectedSensorB, SensorFilterB);
            if (sensor != null)
            {
                _busyIndicator.DoBusyAction(() => SelectedSensorB = sensor);
            }
        }

        [OrderAttribute(130)]
        [GroupAttribute("Input")]
        [DisplayName("!MinanalyserangeB")]
        [Description("!MinanalyserangedescB")]
        [RangeValidator(Min = "!GetLowerMinAnalyseRangeB", Max = "!GetUpperMinAnalyseRangeB")]
        [Visible("true")]
        [Active("!PropsBActive")]
        [Unit("!GetAnalyseRangeUnit_B", "false")]
        public float MinrangeB
        {
            get
            {
                return _MinRangeB;
            }
            set
            {
                _MinRangeB = value;
                // MinrangeB and StartProcessValue both write SubChanB.StartProcessValue. Whichever
                // setter runs last decides the value.
                SubChanB.StartProcessValue = value;
                RaisePropertyChanged("MinrangeB");
                UpdateRanges();
            }
        }
        [OrderAttribute(140)]
        [GroupAttribute("Input")]
        [DisplayName("!MaxanalyserangeB")]
        [Description("!MaxanalyserangedescB")]
        [RangeValidator(Min = "!GetLowerMaxAnalyseRangeB", Max = "!GetUpperMaxAnalyseRangeB")]
        [Visible("true")]
        [Active("!PropsBActive")]
        [Unit("!GetAnalyseRangeUnit_B", "false")]
        public float MaxrangeB
        {
            get
            {
                return _MaxRangeB;
            }
            set
            {
                _MaxRangeB = value;
                // MaxrangeB and EndProcessValue both write SubChanB.EndProcessValue, so whichever
                // setter runs last wins.
                SubChanB.EndProcessValue = value;
                RaisePropertyChanged("MaxrangeB");
                UpdateRanges();
            }
        }

        [OrderAttribute(150)]
        [GroupAttribute("Input")]
        [DisplayName("lblStartProcessValue")]
        [Description("lblStartProcessValueDesc")]
        [RangeValidator(Min = "-999999.99", Max = "999999.99")]
        [Visible("!PropsProcessBActive")]
        [Active("!PropsProcessBActive")]
        [Unit("!GetProcessUnit", "false")]
        public float StartProcessValue
        {
            get
            {
                return _startProcessValue;
            }
            set
            {
                _startProcessValue = value;
                // Overrides what MinrangeB wrote to the sub-channel. The order in
                // UpdatePropertyDefaults and GetMeasurementProcessSettings depends on this.
                SubChanB.StartProcessValue = value;
                RaisePropertyChanged("StartProcessValue");
                UpdateRanges();
            }
        }
        [OrderAttribute(160)]
        [GroupAttribute("Input")]
        [DisplayName("lblEndProcessValue")]
        [Description("lblEndProcessValueDesc")]
        [RangeValidator(Min = "-999999.99", Max = "999999.99")]
        [Visible("!PropsProcessBActive")]
        [Active("!PropsProcessBActive")]
        [Unit("!GetProcessUnit", "false")]
        public float EndProcessValue
        {
            get
            {
                return _endProcessValue;
            }
            set
            {
                _endProcessValue = value;
                // The end value reaches the sub-channel and, through UpdateRanges, the maximum of
                // the process trend.
                SubChanB.EndProcessValue = value;
                RaisePropertyChanged("EndProcessValue");
                UpdateRanges();
            }
        }

        [OrderAttribute(165)]
        [GroupAttribute("Input")]
        [DisplayName("lblProcessUnit")]
        [Description("lblProcessUnitDesc")]
        [Visible("!PropsProcessBActive")]
        [Active("!PropsProcessBActive")]
        [Selection("TheUnits", "DisplayName")]
        public UnitWrapper ProcessUnit
        {
            get
            {
                return _processUnitWrapper;
            }
            set
            {
                _processUnitWrapper = value;
                RaisePropertyChanged("ProcessUnit");
                // UpdateRanges runs before the sub-channel gets the unit. A null value gives the
                // process trend "unit_none".
                UpdateRanges();
                SubChanB.ProcessUnit = value;
            }
        }

        public IEnumerable<UnitWrapper> TheUnits
        {
            get
            {
                // The first read happens in ResetPropertyDefaults during construction, so the unit
                // dictionary must already be available then.
                if (_theUnits == null)
                {
                    InitUnitWrapper();
                }

                return _theUnits;
            }
        }

        private void InitUnitWrapper()
        {
            _theUnits = new List<UnitWrapper>();
            // Every unit of the unit resource dictionary is wrapped, in the dictionary's order.
            foreach (var unit in i18nManager.GetUnitResourceDictionary().GetAll<Unit>())
            {
                _theUnits.Add(new UnitWrapper(unit));
            }
            // The first list is replaced by the grouped and sorted one.
            _theUnits = HandleDuplicateUnits(_theUnits);
        }

        /// <summary>
        /// Units with a unique display name stay as they are. When names collide and the current
        /// unit system is not "si", every unit in the group is flagged to show its SI unit. The
        /// result is sorted by display name.
        /// </summary>
        private List<UnitWrapper> HandleDuplicateUnits(IEnumerable<UnitWrapper> units)
        {
            return units.GroupBy(x => x.DisplayName)
            .SelectMany(group =>
            {
                // For example, two units sharing one display name under a non-"si" unit system
                // both get the flag, while with "si" neither does. The flag is set on the wrappers
                // already in the list.
                if (i18nManager.CurrentUnit == "si" || group.Count() == 1)
                {
                    return group;
                }
                else
                {
                    foreach (var item in group)
                    {
                        item.AddSiUnitToDisplayName = true;
                    }
                    return group;
                }
            }).OrderBy(unitWrapper => unitWrapper.DisplayName).ToList();
        }

        [OrderAttribute(170)]
        [GroupAttribute("Input")]
        [DisplayName("!TempoffsetdispB")]
        [Description("!TempoffsetdescB")]
        [RangeValidator(Min = "-200", Max = "300")]
        [Visible("!TempOffsetVisible_B")]
        [Active("!TempOffsetActive_B")]
        [Unit("!GetAnalyseRangeUnit_B", "false")]
        public float TempoffsetB
        {
            get
            {
                return _TempOffsetB;
            }
            set
            {
                // Written to B's thermocouple or RTD block. Its field is hidden for PROCESS.
                _TempOffsetB = value;
                RaisePropertyChanged("TempoffsetB");
            }
        }
        [OrderAttribute(180)]
        [GroupAttribute("Input")]
        [DisplayName("lblZeroPoint")]
        [Description("lblZeroPointdesc")]
        [RangeValidator(Min = "-99999.99", Max = "99999.99")]
        [Visible("!PropsProcessBActive")]
        [Active("!PropsProcessBActive")]
        public float ZeroPoint
        {
            get
            {
                return _zeroPoint;
            }
            set
            {
                // Only written to the MeasureProcess block, as the process zero point.
                _zeroPoint = value;
                RaisePropertyChanged("ZeroPoint");
            }
        }

        [OrderAttribute(190)]
        [GroupAttribute("Input")]
        [DisplayName("lblGainFactor")]
        [Description("lblGainFactordesc")]
        [RangeValidator(Min = "0.9", Max = "1.1")]
        [Visible("!PropsProcessBActive")]
        [Active("!PropsProcessBActive")]
        public float GainFactor
        {
            get
            {
                return _gainFactor;
            }
            set
            {
                // Only written to the MeasureProcess block, as the gain factor.
                _gainFactor = value;
                RaisePropertyChanged("GainFactor");
            }
        }

        public bool ChannelAActive
        {
            get
            {
                // Named in the Visible attributes of A's fields, so those fields show only for
                // TC_TC and TC_RTD.
                return (Inputtype == InputType.TC_TC || Inputtype == InputType.TC_RTD);
            }
        }
        public bool PropsAActive
        {
            get
            {
                // A null sensor is not a TemperatureSensorOff, so this returns true when nothing
                // is selected.
                return !(_selectedSensorA is TemperatureSensorOff);
            }
        }
        public bool TempOffsetActive_A
        {
            get
            {
                // Editable only with a non-Off A sensor under the two types that use A.
                return !(_selectedSensorA is TemperatureSensorOff) && (Inputtype == InputType.TC_TC || Inputtype == InputType.TC_RTD);
            }
        }
        public bool TempOffsetVisible_A
        {
            get
            {
                // Same condition as ChannelAActive, used by the Visible attribute of A's offset.
                return (Inputtype == InputType.TC_TC || Inputtype == InputType.TC_RTD);
            }
        }
        /// <summary>
        /// These bounds come from the selected sensor and are evaluated as text for the range
        /// validator. A null sensor throws here.
        /// </summary>
        public String GetLowerMinAnalyseRangeA()
        {
            return SelectedSensorA.MinRange.ToString();
        }
        public String GetUpperMinAnalyseRangeA()
        {
            // The float is formatted with the current culture.
            return SelectedSensorA.MaxRange.ToString();
        }
        /// <summary>
        /// The maximum range field has the same bounds as the minimum field. Their ordering is
        /// enforced by CheckAnalyseRangeA.
        /// </summary>
        public String GetLowerMaxAnalyseRangeA()
        {
            return GetLowerMinAnalyseRangeA();
        }
        public String GetUpperMaxAnalyseRangeA()
        {
            return GetUpperMinAnalyseRangeA();
        }
        public String GetAnalyseRangeUnit_A()
        {
            // The sensor's measuring unit labels A's range and offset fields. A null sensor
            // throws.
            return SelectedSensorA.MeasuringUnitId;
        }

        public String GetLowerMinAnalyseRangeB()
        {
            // B's bounds come from SelectedSensorB in the same way as A's from SelectedSensorA.
            return SelectedSensorB.MinRange.ToString();
        }
        public String GetUpperMinAnalyseRangeB()
        {
            return SelectedSensorB.MaxRange.ToString();
        }
        public String GetLowerMaxAnalyseRangeB()
        {
            return GetLowerMinAnalyseRangeB();
        }
        public String GetUpperMaxAnalyseRangeB()
        {
            return GetUpperMinAnalyseRangeB();
        }
        public String GetAnalyseRangeUnit_B()
        {
            return SelectedSensorB.MeasuringUnitId;
        }
        public String GetProcessUnit()
        {
            // Returns "" when no unit is chosen, and WriteMetadataToContainer then skips storing
            // the unit key.
            if (ProcessUnit != null)
            {
                return ProcessUnit.UnitKey;
            }
            return "";
        }

        public bool PropsBActive
        {
            get
            {

                // Drives the Active state of B's range fields. A null sensor counts as active.
                return !(_selectedSensorB is TemperatureSensorOff);
            }
        }
        public bool TempOffsetVisible_B
        {
            get
            {
                // B's offset is hidden only for PROCESS, since no offset is written to the process
                // block.
                return !(Inputtype == InputType.PROCESS);
            }
        }
        public bool TempOffsetActive_B
        {
            get
            {
                // Editable only with a non-Off B sensor and an input type other than PROCESS.
                return !(_selectedSensorB is TemperatureSensorOff || Inputtype == InputType.PROCESS);
            }
        }
        public bool PropsProcessBActive
        {
            get
            {

                // Process fields are editable only for a PROCESS input with a real sensor on B.
                return !(_selectedSensorB is TemperatureSensorOff) && Inputtype == InputType.PROCESS;
            }
        }

        public string SensorBDisplayName
        {
            get
            {
                // The "B" suffix is shown only when A is in use as well; single sub-channel types
                // show no letter.
                return GetTranslation("lblSensor_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }
        public string TemperatureValue_X
        {
            get
            {
                // Uses the same suffix rule as SensorBDisplayName.
                return GetTranslation("lblTemperatureValue_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }
        public string MinanalyserangeB
        {
            get
            {
                // Named in the DisplayName attribute of MinrangeB. For example, under TC_TC the
                // key lblMinanalyserange_X gets "B".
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

        public string TempoffsetdispB
        {
            get
            {
                return GetTranslation("lblTempoffset_X", (Inputtype == InputType.TC_RTD || Inputtype == InputType.TC_TC) ? "B" : "");
            }
        }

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
        /// Formats the resource string with the suffix as {0}. If the resource is not a string, the
        /// cast yields null and string.Format throws ArgumentNullException.
        /// </summary>
        public string GetTranslation(string key, string suffix="")
        {
            // Trim removes the space left in the translated text when the suffix is empty.
            return string.Format(i18nManager.GetResourceDictionary("GalveTo")[key] as string, suffix).Trim();
        }

        /// <summary>
        /// This input keeps no custom settings. The four IResetCustomSetting members do nothing or
        /// report false.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {            
        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {            
        }
    }
}
