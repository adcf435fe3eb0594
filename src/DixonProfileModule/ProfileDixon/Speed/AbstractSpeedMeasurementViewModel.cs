/*
 * Holds one speed channel's editable settings and turns them into configuration blocks and
 * dashboard metadata, while derived types supply the speed block, the range loading and the change
 * detector. The constructor runs a fixed chain: defaults into the backing fields, then block
 * addresses, scalar sources, default settings through the properties, and finally the change
 * detector baseline. WriteToContainer and ReadFromContainer mirror each other. For a Hall sensor
 * with an active load resistor, the write allocates four tagged logic blocks, and the read finds
 * them by tag and checks them. The logic block addresses set by either call are later read by the
 * Measurement*Source properties and the status metadata.
 */
using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.Speed.Functions;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfilModule.Groups;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Speed
{
    /// <summary>
    /// View model for one speed channel. It edits the channel settings, writes and reads them in
    /// the card's configuration container, and builds the status and dashboard metadata for that
    /// channel.
    /// </summary>
    [I18N("DixonProfileModule")]
    public abstract class AbstractSpeedMeasurementViewModel : BindableBase, IScalarMeasurementTestValue, IDataSourceScalarMeasurement, ISpeedCombinedScalarMeasurement, IDigitalOutNameSettings
    {
        /// <summary>
        /// Static, so one logger serves every instance and every derived type. GetCurrentMethod
        /// inside a static field initializer resolves to this abstract class, so log entries carry
        /// its name rather than the concrete type's.
        /// </summary>
        protected static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Format for the metadata key that holds this channel's custom-settings flag.
        /// WriteToContainer stores the flag under it and ReadFromContainer restores it, so channel
        /// 2 uses MeasurementCustom_2 both ways.
        /// </summary>
        protected const string MEASUREMENT_CUSTOM = "MeasurementCustom_{0}";
        /// <summary>
        /// Anchored pattern that matches exactly the Measurement group named in the Group
        /// attributes below. The same string, anchors included, is also the key into
        /// _customSettings, so a lookup with the bare group name finds nothing.
        /// </summary>
        protected const string MEASUREMENT_GROUP = @"^Measurement$";
        /// <summary>
        /// Anchored pattern for the Measurement_O group. That group holds the settings gated by
        /// CustomSettingsActive, and the pattern is passed to the config group together with
        /// MEASUREMENT_GROUP.
        /// </summary>
        protected const string MEASUREMENT_GROUP_CUSTOM = @"^Measurement_O$";
        /// <summary>
        /// Public format for the metadata key of the test-value-to-current-output flag, keyed by
        /// ChannelNo. Channel 1, for example, uses TestValueToCurrentOut1.
        /// </summary>
        public const string TESTVALUETOCURRENTOUT = "TestValueToCurrentOut{0}";

        /// <summary>
        /// Channel number as given to the constructor, used 1-based throughout. Block addresses,
        /// status manager entries (ChannelNo - 1), scalar source ids and metadata paths all derive
        /// from it. Much of the code handles only 1 and 2, and some paths handle 1 to 4.
        /// </summary>
        public byte ChannelNo { get; protected set; }

        /// <summary>
        /// Resolved once in the constructor and used for resource strings, unit ids and display
        /// names.
        /// </summary>
        protected CommonUIInterfaces.I18n.Ii18nManager i18nManager;
        /// <summary>
        /// Lazy, so the message service is resolved only when SetThresholdsFunctionImpl first has
        /// to show a dialog.
        /// </summary>
        protected Lazy<CommonUIInterfaces.UiMessages.IMsgProvider> _msgProvider;

        /// <summary>
        /// Formats for the metadata keys of the editable display ranges, where {0} is ChannelNo;
        /// channel 1 stores MinRangeSpeed1 and MaxRangeSpeed1. WriteToContainer writes all four
        /// keys except on redundant channel 2.
        /// </summary>
        protected const string MINRANGE_SPEED = "MinRangeSpeed{0}";
        protected const string MAXRANGE_SPEED = "MaxRangeSpeed{0}";
        protected const string MINRANGE_ACC = "MinRangeAcc{0}";
        protected const string MAXRANGE_ACC = "MaxRangeAcc{0}";

        /// <summary>
        /// Command container holding the threshold auto-set command. It is handed to the config
        /// group when CfgGroup is first built.
        /// </summary>
        protected CommonDAVFramework.Helper.InnerActionCmd cmd;

        /// <summary>
        /// Sensor input feeding this channel. It may be null, since the constructor parameter
        /// defaults to null. Only a SensorInputViewModel lets the Hall sensor and load resistor
        /// checks see a sensor at all.
        /// </summary>
        protected global::DixonProfileModule.Interfaces.ISensorInputExt _feeder;
        /// <summary>
        /// Tag written onto the logic blocks this channel allocates, and used by ReadFromContainer
        /// to find them again. InitBlockAddresses sets 97 or 98 for channels 1 and 2; for any other
        /// channel the field keeps its default of 0.
        /// </summary>
        protected ushort tag;

        /// <summary>
        /// Set in InitBlockAddresses. It is the source address for every SystemStatus bit-mask data
        /// source built in this class.
        /// </summary>
        protected BlockAddress _ba_SystemState;
        protected BlockAddress _ba_StatusManager;

        //BlockDataSources
        protected BsonParser.BlockDataSource _statusManager_NokValue_BlockDataSource;
        /// <summary>
        /// The two data sources behind MeasurementNotOkBlockDataSource. Both are assigned only
        /// inside WriteToContainer, the logic block one only when CheckChannelOKInStandstill is
        /// true. ReadFromContainer leaves them as they were.
        /// </summary>
        protected BsonParser.BlockDataSource _LogicBlock_NokValue_BlockDataSource;

        //BlockAddresses
        protected BlockAddress _ba_StatusManager_OkValue;
        /// <summary>
        /// Status manager value addresses built once in InitMeasurementSources. They are the inputs
        /// of the logic blocks and the fallback results of the Measurement*Source properties.
        /// </summary>
        protected BlockAddress _ba_StatusManager_NokValue;
        protected BlockAddress _ba_StatusManager_SensError;
        /// <summary>
        /// The logic block addresses stay null until WriteToContainer or ReadFromContainer runs
        /// with CheckChannelOKInStandstill true. They hold value 1 of the allocated blocks, and for
        /// the ChOk ones value 2.
        /// </summary>
        protected BlockAddress _ba_LogicBlockSensError;
        protected BlockAddress _ba_LogicBlockChNotOk;
        protected BlockAddress _ba_LogicBlockChOk;
        protected BlockAddress _ba_StatusManager_DelayedOkValue;
        protected BlockAddress _ba_StatusManager_DelayedNokValue;
        protected BlockAddress _ba_StatusManager_DelayedSensError;
        /// <summary>
        /// Delayed counterparts of the three logic block addresses above. They are filled from the
        /// second pair of logic blocks under the same condition.
        /// </summary>
        protected BlockAddress _ba_LogicBlockDelayedSensError;
        protected BlockAddress _ba_LogicBlockDelayedChNotOk;
        protected BlockAddress _ba_LogicBlockDelayedChOk;
        /// <summary>
        /// Speed block addresses for this channel, fixed in InitBlockAddresses; the value offsets
        /// are listed there.
        /// </summary>
        protected BlockAddress _ba_MeasureSpeed;
        protected BlockAddress _ba_speed;
        protected BlockAddress _ba_acc;
        protected BlockAddress _ba_standstill;
        protected BlockAddress _ba_rotdir;
        protected BlockAddress _ba_gapwarning;
        protected BlockAddress _ba_sensMax;
        /// <summary>
        /// Test value manager block for this channel. WriteToContainer and ReadFromContainer pass
        /// that block to both test value wrappers.
        /// </summary>
        protected BlockAddress _ba_TestManager;

        /// <summary>
        /// The raw speed and acceleration sources carry ranges, scale and value source, and
        /// UpdateRanges writes to them. ScalarSources offers the *_with_test_value wrappers built
        /// over them instead.
        /// </summary>
        protected ExtendedNumericScalarSource speed;
        protected ExtendedNumericTestScalarSource speed_with_test_value;
        protected NumericScalarSource acc;
        protected NumericTestValueScalarSource acc_with_test_value;
        /// <summary>
        /// Standstill and gap warning are exposed directly, without a test value wrapper.
        /// </summary>
        protected BinaryScalarSource standstill;
        /// <summary>
        /// Reads the sensor maximum value of the speed status block. Its id is 17 for channel 1 and
        /// 18 for any other channel.
        /// </summary>
        protected NumericScalarSource gapVoltageSource;
        /// <summary>
        /// Placeholder source with address (0, 0), offered as the last entry of ScalarSources.
        /// </summary>
        protected OffScalarSource scalarOff;

        protected BinaryScalarSource gapwarning;
        /// <summary>
        /// Public access to the gap warning source. Setting it replaces only the field;
        /// _scalarSources keeps the instance added by InitScalarSources.
        /// </summary>
        public BinaryScalarSource Gapwarning
        {
            get
            {
                return gapwarning;
            }
            set
            {
                gapwarning = value;
            }
        }

        /// <summary>
        /// Owning profile. Its EditorDeviceContext drives the auto-set command, and its
        /// ConfigGroups supply the card name and machine for the channel metadata.
        /// </summary>
        protected AbstractConfigProfile parent;

        #region Fields

        /// <summary>
        /// Backs HasChanges and is written only through that property's protected setter, so only
        /// this class and derived types can set it.
        /// </summary>
        private bool _hasChanges;
        private ICommand _setThresholdsFunction;
        /// <summary>
        /// Created on first access to CfgGroup and reused afterwards.
        /// </summary>
        private WendyDavConfigGroup _cfgGroup;
        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// Backing fields for the settings properties. Several bool settings are kept as byte or
        /// ushort and converted in their accessors. The constructor writes its defaults straight
        /// into these fields, so no PropertyChanged is raised for them.
        /// </summary>
        private byte _ChannelOff;
        private InputModeSelect _InputMode;
        private MeasureModeSelect _MeasureMode;
        private InputEdgeSelect _InputEdge;
        private ushort _NumberOfTeeth;
        private ushort _Averaging;
        private int _MaximumSpeed;
        private short _Symmetry;
        private double _Up_Tr_Thr_Limit;
        private double _Lo_Tr_Thr_Limit;
        private byte _OffsTracking;
        private double _Gap_Thr_Limit;
        private double _AccDampingTime;
        private ushort _StandStillTime;
        private double _TransmissionRatio;
        private WorkmodeSelect _PrefRotDirection;
        private ResetRotationLevelSelect _ResRotDirection;
        private byte _PulseOutActiv;
        private bool _activateAdvancedSynchronization;
        private ImpulseOutputSelect _PulseOutFunction;
        private WorkmodeSelect _PulseOutInvers;
        private byte _GlitchSuppression;
        private double _MinRangeSpeed;
        private double _MaxRangeSpeed;
        private double _MinRangeAcc;
        private double _MaxRangeAcc;
        /// <summary>
        /// Offered through ScalarSources in the order InitScalarSources adds the entries. The field
        /// is public, so outside code can also change the list.
        /// </summary>
        public List<AbstractScalarSource> _scalarSources;
        /// <summary>
        /// Custom-settings flags keyed by group pattern. A missing key means not custom, even for
        /// redundant channel 2; see GetCustomSettings.
        /// </summary>
        private Dictionary<string, bool> _customSettings;
        private bool _testValue_Enabled;
        /// <summary>
        /// Test value target. The code tests it both against TestvalueSourceSelect values and as
        /// the raw byte 0, which it treats as speed.
        /// </summary>
        protected TestvalueSourceSelect _testValueSourceSelect;
        private double _testValue;
        private int _timeout;
        private bool _testValueToCurrentOut_Enabled;
        /// <summary>
        /// Value reported by MeasureChannel while the channel is not redundant. In redundant mode
        /// MeasureChannel reports 100 instead.
        /// </summary>
        private ChannelEnum _measureChannel;
        /// <summary>
        /// True means not redundant. The constructor starts every channel this way.
        /// </summary>
        private bool _IsNotRedundant;

        #endregion Fields

        /// <summary>
        /// Called from the base constructor after InitSettings, so it runs before the derived
        /// constructor body. Derived field initializers have already run by then, but nothing the
        /// derived constructor sets exists yet.
        /// </summary>
        protected abstract void InitChangeDetector();

        /// <summary>
        /// Called last in ReadFromContainer, so the values loaded from the container become the new
        /// baseline for HasChanges.
        /// </summary>
        public abstract void ResetChangeDetector();

        /// <summary>
        /// Called by WriteToContainer after the custom flag and the display ranges are stored. It
        /// runs before the status manager entries and logic blocks are written.
        /// </summary>
        protected abstract void WriteMeasureSpeedToContainer(DravaRia.AtgCommunication.AtgContainer configContainer);

        /// <summary>
        /// Receives this channel's FFT time-data path from WriteMetadataToContainer, after the
        /// trend widget is written. For channels outside 1 to 4 that path is empty.
        /// </summary>
        protected abstract void AddTimeDataWidgets(BsonDocument bson, string timeDataPath);

        /// <summary>
        /// Called by ReadFromContainer after InitMinMaxRanges and before the logic blocks and test
        /// values are read.
        /// </summary>
        protected abstract void ReadMeasureSpeedFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer);

        /// <summary>
        /// First read step after the custom flag. The ranges it loads reach the scalar sources
        /// through UpdateRanges at the end of the read.
        /// </summary>
        protected abstract void InitMinMaxRanges(DravaRia.AtgCommunication.AtgContainer configContainer);

        /// <summary>
        /// Order matters here. Block addresses must exist before the scalar sources that point at
        /// them. Settings must be set before the change detector takes its baseline.
        /// </summary>
        public AbstractSpeedMeasurementViewModel(byte channelNo, AbstractConfigProfile parent, global::DixonProfileModule.Interfaces.ISensorInputExt feeder = null)
        {
            // The service locator must be configured before any channel is constructed.
            i18nManager = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            _msgProvider = new Lazy<CommonUIInterfaces.UiMessages.IMsgProvider>(() => { return ServiceLocator.Current.GetInstance<CommonUIInterfaces.UiMessages.IMsgProvider>(); });

            cmd = new InnerActionCmd();

            // Defaults go straight into the backing fields, bypassing setters and notifications.
            // InitSettings later overwrites several of them through the properties, including all
            // three thresholds. Inputmode, Measuremode, Numberofteeth, Maximumspeed, Symmetry and
            // Glitchsuppression keep the values set here.
            _InputMode = InputModeSelect.DYNAMIC;
            _MeasureMode = MeasureModeSelect.N_PER_ROTATION;
            _NumberOfTeeth = 60;
            _Averaging = 1;
            _MaximumSpeed = 20000;
            _Symmetry = 50;
            // These threshold values equal the non-Hall defaults. InitSettings replaces them with
            // the GetDefault*Threshold results, which depend on the sensor type.
            _Up_Tr_Thr_Limit = -13;
            _Lo_Tr_Thr_Limit = -15;
            _Gap_Thr_Limit = -1.8;
            _AccDampingTime = 0.1;
            _StandStillTime = 10;
            _TransmissionRatio = 1;
            _PulseOutActiv = 1;
            _activateAdvancedSynchronization = true;
            _GlitchSuppression = 1;
            // _MinRangeSpeed is not set here and starts at 0. The speed display range therefore
            // starts as 0 to 20000, the same top as Maximumspeed.
            _MaxRangeSpeed = 20000;
            _MinRangeAcc = -10000;
            _MaxRangeAcc = 10000;
            // A new channel starts non-redundant. MeasureChannel, IsRedundantChannel1 and
            // IsRedundantChannel2, and every Active condition built on them, follow from this
            // flag.
            _IsNotRedundant = true;

            // Both collections must exist before InitScalarSources adds the sources and before
            // InitSettings runs the Active-dependent code.
            _scalarSources = new List<AbstractScalarSource>();
            _customSettings = new Dictionary<string, bool>();


            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name + "(channelNo: " + channelNo + ")");
            }

            this.parent = parent;
            ChannelNo = channelNo;
            _feeder = feeder;
            // The measure channel is the channel number cast to ChannelEnum. MeasureChannel
            // replaces it for redundant operation.
            _measureChannel = (ChannelEnum)channelNo;

            // With no feeder, no threshold defaults follow sensor changes. Several later members
            // also read _feeder without a null check.
            if (_feeder != null)
            {
                // Each RangesAndCoChanged event resets the three thresholds to the sensor-type
                // defaults, overwriting any edits the user made.
                _feeder.RangesAndCoChanged += _feeder_RangesAndCoChanged;
            }

            // Auto-set of the trigger thresholds needs live sensor voltages. It is enabled only in
            // static input mode, only while the device is online, and never for a Hall sensor.
            cmd.AddCmd(new DelegateCommand(SetThresholdsFunctionImpl, () =>
            {
                // The predicate reads the constructor's parent argument, which is the same object
                // as this.parent. Redundancy and channel-off state play no part in it.
                return Inputmode == InputModeSelect.STATIC && parent.EditorDeviceContext != null && parent.EditorDeviceContext.OnlineState == OnlineStateEnum.Online && !isHallSensor();
            }));

            // InitScalarSources reads the _ba_ addresses, so InitBlockAddresses must run first.
            InitBlockAddresses();
            InitScalarSources();
            // InitSettings must follow InitScalarSources. The MaxRangeSpeed, MinRangeAcc and
            // MaxRangeAcc setters call UpdateRanges, which dereferences speed and acc. After this
            // call speed.RangeMax is 20000 instead of the float.MaxValue set in InitScalarSources.
            InitSettings();
            InitChangeDetector();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// When the sensor or its ranges change, all three thresholds go back to the defaults for
        /// the current sensor type.
        /// </summary>
        private void _feeder_RangesAndCoChanged()
        {
            // Assigned through the properties, so each change raises PropertyChanged. The lower
            // threshold is set first.
            Lo_Tr_Thr_Limit = GetDefaultLowerTriggerThrehold();
            Up_Tr_Thr_Limit = GetDefaultUpperTriggerThrehold();
            Gap_Thr_Limit = GetDefaultGapThreshold();
        }

        /// <summary>
        /// A Hall sensor can be detected only when the feeder is a SensorInputViewModel. Any other
        /// feeder counts as not Hall.
        /// </summary>
        protected bool isHallSensor()
        {
            // Null whenever the feeder is not a SensorInputViewModel, a null feeder included, so
            // such channels never count as Hall.
            var sensor = GetSensorComponent();

            return sensor != null && sensor is CommonDeviceInterface.ComponentsDatabase.HallSensor;
        }

        protected SensorComponent GetSensorComponent()
        {
            // The type test is false for a null _feeder, so a channel built without a feeder
            // returns null here.
            if (_feeder is SensorInputViewModel)
            {
                SensorInputViewModel sensorInputViewModel = (SensorInputViewModel)_feeder;
                return sensorInputViewModel.SelectedSensor;
            }

            return null;
        }

        /// <summary>
        /// Check is channel is ok when we are standstill. In the HallVersion the channel is ok, if there is a load resistor and it is activated.
        /// </summary>
        protected virtual bool CheckChannelOKInStandstill()
        {
            // isHallSensor being true guarantees that _feeder is a SensorInputViewModel, so this
            // cast cannot fail.
            if (isHallSensor())
            {
                SensorInputViewModel sensorInputViewModel = (SensorInputViewModel)_feeder;
                // True only when a load resistor is selected and switched on. A Hall sensor with
                // no resistor selected returns false.
                return sensorInputViewModel.SelectedLoadResistor != null && sensorInputViewModel.SelectedLoadResistor.IsLoadResistorOn ? true : false;
            }
            else
            {
                // Every non-Hall sensor returns false. The standstill logic blocks, the
                // Measurement*Source switches and the logic-based status sources therefore apply
                // only to a Hall sensor with an active load resistor.
                return false;
            }
        }

        /// <summary>
        /// Hall sensors use positive voltage levels. Other sensors use negative levels, matching
        /// the threshold ranges in MinThrLimit and MaxThrLimit.
        /// </summary>
        protected virtual double GetDefaultGapThreshold()
        {
            // Both gap defaults lie within the gap validator range of -25 to GetMaxGapThrLimit,
            // which is 25 in the base class. The Hall value sits exactly on that upper limit.
            if (isHallSensor())
            {
                return 25d;
            }

            return -1.8;
        }

        /// <summary>
        /// Paired with GetDefaultUpperTriggerThrehold, the lower default keeps the upper threshold
        /// above the lower one: 11.5 below 15.5 for Hall and -15 below -13 otherwise.
        /// CheckInputRangeSetting therefore passes right after the defaults are applied.
        /// </summary>
        protected virtual double GetDefaultLowerTriggerThrehold()
        {
            if (isHallSensor())
            {
                return 11.5;
            }

            return -15;
        }

        /// <summary>
        /// Both upper defaults lie inside the ranges from MinThrLimit and MaxThrLimit: 15.5 within
        /// 0 to 25 for Hall, and -13 within -25 to 0 for other sensors.
        /// </summary>
        protected virtual double GetDefaultUpperTriggerThrehold()
        {
            if (isHallSensor())
            {
                return 15.5;
            }

            return -13;
        }

        /// <summary>
        /// Prism SetProperty raises PropertyChanged only when the new value differs from the stored
        /// one.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            protected set { SetProperty(ref _hasChanges, value); }
        }

        /// <summary>
        /// Channel numbers outside 1 to 4 fall back to the channel 1 path.
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
                switch (ChannelNo)
                {
                    case 1: { return "GUI.Channels.1"; }
                    case 2: { return "GUI.Channels.2"; }
                    case 3: { return "GUI.Channels.3"; }
                    case 4: { return "GUI.Channels.4"; }
                    default: { return "GUI.Channels.1"; }
                }
            }
        }

        /// <summary>
        /// Same switch and fallback as MetaDataGuiPath. The data-side metadata keys in
        /// WriteMetadataToContainer start with this path, for example Data.Channel2.Speed.DS.
        /// </summary>
        public string MetaDataDataPath
        {
            get
            {
                switch (ChannelNo)
                {
                    case 1: return "Data.Channel1";
                    case 2: return "Data.Channel2";
                    case 3: return "Data.Channel3";
                    case 4: return "Data.Channel4";
                    default: { return "Data.Channel1"; }
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged when set, so bound controls pick up a new command.
        /// </summary>
        public ICommand SetThresholdsFunction
        {
            get
            {
                return _setThresholdsFunction;
            }
            set
            {
                _setThresholdsFunction = value;
                RaisePropertyChanged("SetThresholdsFunction");
            }
        }

        /// <summary>
        /// Places the trigger thresholds inside the sensor's measured span. The sensor min and max
        /// are read from the status tree and are in millivolts here.
        /// </summary>
        private void SetThresholdsFunctionImpl()
        {
            // Without a device context, nothing happens and no message is shown.
            if (parent.EditorDeviceContext != null)
            {
                // The casts expect the Wendy device and status tree types. Any other context type
                // makes them throw InvalidCastException.
                var dc = (WendyBaseInterface.WendyBaseDevice)parent.EditorDeviceContext;
                var root = (StatusNodeElement)dc.StatusRoot;
                // The node keys are built from ChannelNo, for example Helper.Speed.SensMin.2 for
                // channel 2.
                var minSensNode = (NumericStatusValueElement)(root["Helper.Speed.SensMin." + ChannelNo]);
                var maxSensNode = (NumericStatusValueElement)(root["Helper.Speed.SensMax." + ChannelNo]);

                // Either node may be absent, for example before status data has arrived. The user
                // is told and nothing changes.
                if (minSensNode == null || maxSensNode == null)
                {
                    // Both texts come from the module's resource dictionary. The second is logged
                    // as an error, and both are passed to the modal dialog.
                    var msg = i18nManager.GetResourceDictionary("DixonProfileModule")["lblErrorSensVoltage"] as string;
                    var logMsg = i18nManager.GetResourceDictionary("DixonProfileModule")["lblErrorGettingSensVoltage"] as string;
                    Log.Error(logMsg);
                    _msgProvider.Value.ShowModalMsg(msg, logMsg, ButtonSetEnum.Ok, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error);
                    return;
                }

                // Both node values are in millivolts, so diff is too, and the 2000 comparison
                // below works in millivolts.
                var min = minSensNode.Value;
                var diff = maxSensNode.Value - min;

                // A span of 2000 or less, which is 2 V after the /1000 below, is treated as too
                // small to place two separate thresholds.
                if (diff > 2000)
                {
                    // The span is cut into eighths. The upper threshold sits at 5/8 and the lower
                    // at 3/8, and both are converted to volts. Example: min -18000 and max -6000
                    // give diff 12000 and an eighth of 1500. Upper = (-18000 + 7500) / 1000 =
                    // -10.5 V. Lower = (-18000 + 4500) / 1000 = -13.5 V.
                    var minmax = diff / 8d;
                    // The float cast rounds the millivolt value to single precision before the
                    // division. The results go through the threshold setters, which raise
                    // PropertyChanged but do not apply the MinThrLimit and MaxThrLimit validator
                    // limits themselves.
                    Up_Tr_Thr_Limit = (float)(min + 5 * minmax) / 1000f;
                    Lo_Tr_Thr_Limit = (float)(min + 3 * minmax) / 1000f;
                }
                else
                {
                    // A span of 2000 mV or less leaves both thresholds unchanged; the user only
                    // gets the message.
                    var msg = i18nManager.GetResourceDictionary("DixonProfileModule")["lblAutoThresholdCaption"] as string;
                    var logMsg = i18nManager.GetResourceDictionary("DixonProfileModule")["lblAutoThresholdDiffToSmall"] as string;

                    Log.Info(logMsg);
                    _msgProvider.Value.ShowModalMsg(msg, logMsg, ButtonSetEnum.Ok, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error);
                }

            }
        }

        /// <summary>
        /// Created once and cached, so every caller shares the same config group instance.
        /// </summary>
        protected WendyDavConfigGroup CfgGroup
        {
            // The group captures MeasureChannel and DisplayNameStringId_Key at first access. A
            // later change of redundancy does not rebuild it.
            get
            {
                if (_cfgGroup == null)
                {
                    _cfgGroup = new WendyDavConfigGroup(this, MEASUREMENT_GROUP, MEASUREMENT_GROUP_CUSTOM, "DixonProfileModule", DisplayNameStringId_Key, OverviewColumn.Processing, MeasureChannel, GroupType.Measuring, cmd);
                }

                return _cfgGroup;
            }
        }

        /// <summary>
        /// Returns a one-element list holding the cached CfgGroup, and ConfigGroups in turn caches
        /// this list.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup>()
            {
                CfgGroup
            };
        }

        /// <summary>
        /// Only channels 1 and 2 have their own label; channel 3 and above share lblMeasurement.
        /// </summary>
        public string DisplayNameStringId_Key
        {
            get
            {
                switch (ChannelNo)
                {
                    case 1: { return "lblMeasurement1"; }
                    case 2: { return "lblMeasurement2"; }
                    default: { return "lblMeasurement"; }
                }
            }
        }

        /// <summary>
        /// Built once, so every caller sees the same enumerable with the same config group in it.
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

        /// <summary>
        /// Builds the block addresses of the status manager, the system state and the speed
        /// measurement blocks for this channel.
        /// </summary>
        protected virtual void InitBlockAddresses()
        {
            // The system state address uses value index 0. The SystemStatus data sources built
            // from it apply a bit mask to the status word.
            _ba_SystemState = new BlockAddress(25, 1, 0); //25 SYSTEM_STATE_BLOCK

            // Status manager address without a value index. WriteToContainer fetches the whole
            // StatusManager block through it.
            _ba_StatusManager = new BlockAddress(4, 1); //4 STATUS_MANAGER

            // Virtual and called before the sensor-error addresses are built. A derived override
            // can change the OK and NOK addresses while the rest of this method stays the same.
            InitMeasurementSources();

            // The sensor error status entries are offset by the status index constant plus
            // (ChannelNo - 1 + 16). Example: channel 2 uses IDX + 17.
            _ba_StatusManager_SensError = new BlockAddress(4, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_SENS_ERROR + (ChannelNo - 1 + 16)));
            // Delayed sensor error entry, using the same per-channel offset on the delayed base
            // index.
            _ba_StatusManager_DelayedSensError = new BlockAddress(4, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_SENS_DELAYED_ERROR + (ChannelNo - 1 + 16)));
            // Value offsets inside the speed block: 1 speed, 4 acceleration, 6 sensor max, 10
            // standstill, 11 rotation direction, 12 gap warning.
            _ba_MeasureSpeed = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNo);
            _ba_speed = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNo, 1);
            _ba_acc = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNo, 4);
            _ba_standstill = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNo, 10);
            _ba_rotdir = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNo, 11);
            _ba_gapwarning = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNo, 12);
            _ba_sensMax = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNo, 6);
            // Test value manager block, one per channel number.
            _ba_TestManager = new BlockAddress((byte)BlockAddress.COMPONENT_TESTVALUE_MANAGER, ChannelNo);
            
            // The logic block tag identifies this channel's logic blocks in the container. Only
            // channels 1 and 2 set it here; otherwise the tag keeps its current value.
            switch (ChannelNo)
            {
                case 1:
                {
                    tag = 97;
                    break;
                }
                case 2:
                {
                    tag = 98;
                    break;
                }
            }
        }

        /// <summary>
        /// The status manager OK entry for a channel sits at ChannelNo. The NOK entry sits 16
        /// places higher. Delayed entries are shifted again by IDX_STATUS_DELAYED_CH_OFFSET.
        /// </summary>
        protected virtual void InitMeasurementSources()
        {
            // Example for channel 1: NOK is value 17 and OK is value 1. The delayed entries add
            // IDX_STATUS_DELAYED_CH_OFFSET to both.
            _ba_StatusManager_NokValue = new BlockAddress(4, 1, (short)(ChannelNo + 16)); //4 STATUS_MANAGER
            _ba_StatusManager_OkValue = new BlockAddress(4, 1, (short)(ChannelNo)); //4 STATUS_MANAGER
            _ba_StatusManager_DelayedNokValue = new BlockAddress(4, 1, (short)(ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET + 16)); //4 STATUS_MANAGER
            _ba_StatusManager_DelayedOkValue = new BlockAddress(4, 1, (short)(ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET)); //4 STATUS_MANAGER

        }

        /// <summary>
        /// Creates the scalar sources offered to other parts of the profile, such as outputs and
        /// limits. Speed and acceleration are exposed through their test-value wrappers.
        /// </summary>
        protected virtual void InitScalarSources()
        {
            // Ids follow (ChannelNo - 1) * 4 + n, so channel 3 gets 9 to 12. The switch at the end
            // assigns the same ids again for channels 1 and 2 (1 to 4 and 5 to 8); its only new
            // effect is scalarOff.Id. A scale of 1/1000 turns a raw 1500000 into 1500 rpm.
            speed = new ExtendedNumericScalarSource("Speed", "DixonProfileModule", "lblSpeed")
            {
                Id = (ushort)((ChannelNo - 1) * 4 + 1),
                Source = _ba_speed,
                RangeMin = 0,
                RangeMax = float.MaxValue,
                UnitId = "unit_rotations_per_minute",
                Scale = 1d / 1000d
            };

            // Only the speed source gets an extra function; acceleration and the binary sources
            // get none.
            speed.ExtraFunctions.Add(new FunctionLessThanNoZero());

            // The displayed value is read from the extended speed block, while Source keeps the
            // address in the plain speed block.
            speed.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(new BlockAddress((byte)BlockAddress.COMPONENT_SPEEDSTATUSDATA, ChannelNo), blk => blk._Speed);

            // RangeMin and RangeMax set here are replaced by MinRangeAcc and MaxRangeAcc once
            // InitSettings triggers UpdateRanges; the values happen to be the same.
            acc = new NumericScalarSource("Acceleration", "DixonProfileModule", "lblAcceleration")
            {
                Id = (ushort)((ChannelNo - 1) * 4 + 2),
                Source = _ba_acc,
                RangeMin = -10000,
                RangeMax = 10000,
                UnitId = "unit_rotations_per_minute_per_second",
                Scale = 1d / 1000d

            };
            acc.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(new BlockAddress((byte)BlockAddress.COMPONENT_SPEEDSTATUSDATA, ChannelNo), blk => blk._Acceleration);

            // Binary source without scale or range. Its Id is the third of this channel's four.
            standstill = new BinaryScalarSource("Standstill", "DixonProfileModule", "lblStandstill")
            {
                Id = (ushort)((ChannelNo - 1) * 4 + 3),
                Source = _ba_standstill
            };

            // Bit value read from one byte, one bit wide.
            standstill.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(new BlockAddress((byte)BlockAddress.COMPONENT_SPEEDSTATUSDATA, ChannelNo), blk => blk._Standstill, (ushort)1, 1);
            gapwarning = new BinaryScalarSource("GapWarning", "DixonProfileModule", "lblGapWarning")
            {
                Id = (ushort)((ChannelNo - 1) * 4 + 4),
                Source = _ba_gapwarning
            };
            gapwarning.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(new BlockAddress((byte)BlockAddress.COMPONENT_SPEEDSTATUSDATA, ChannelNo), blk => blk._GapWarning, (ushort)1, 1);

            // The wrappers must be built after speed and acc are fully configured, because they
            // wrap those instances.
            speed_with_test_value = new ExtendedNumericTestScalarSource(speed, "Speed");
            acc_with_test_value = new NumericTestValueScalarSource(acc, "Acceleration");

            // Not covered by the per-channel switch below. With RangeMin -30, RangeMax 0 V and a
            // scale of 1/1000, a raw -12000 reads as -12 V.
            gapVoltageSource = new NumericScalarSource("GapVoltage", "DixonProfileModule", "lblGapVoltage")
            {
                Source = _ba_sensMax,
                Id = (ushort)((ChannelNo == 1) ? 17 : 18),
                RangeMin = -30.0,
                RangeMax = 0.0,
                UnitId = "unit_volt",
                Scale = 1 / 1000d
            };

            gapVoltageSource.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, Int16>(
                new BlockAddress((byte)BlockAddress.COMPONENT_SPEEDSTATUSDATA, ChannelNo),
                blk => blk._SensMax);
            
            // Its Id is set only for channels 1 and 2, to 9 and 10. Other channels keep the
            // default Id.
            scalarOff = new OffScalarSource("Off", "DixonProfileModule", "lblOff")
            {
                Source = new BlockAddress(0, 0)
            };

            switch (ChannelNo)
            {
                case 1:
                {
                    speed.Id = 1;
                    acc.Id = 2;
                    standstill.Id = 3;
                    gapwarning.Id = 4;
                    scalarOff.Id = 9;
                    break;
                }
                case 2:
                {
                    speed.Id = 5;
                    acc.Id = 6;
                    standstill.Id = 7;
                    gapwarning.Id = 8;
                    scalarOff.Id = 10;
                    break;
                }
            }

            // This list order is the order in which ScalarSources are offered.
            _scalarSources.Add(speed_with_test_value);
            _scalarSources.Add(acc_with_test_value);
            _scalarSources.Add(standstill);
            _scalarSources.Add(gapwarning);
            _scalarSources.Add(gapVoltageSource);
            _scalarSources.Add(scalarOff);
        }

        /// <summary>
        /// Copies the edited display ranges onto the speed and acceleration sources. It also clears
        /// their TestSource.
        /// </summary>
        protected void UpdateRanges()
        {
            // Reads the four range properties, so it must not run before speed and acc exist. It
            // is called from the Maximumspeed, MaxRangeSpeed, MinRangeAcc and MaxRangeAcc setters,
            // at the start of WriteToContainer and at the end of ReadFromContainer. A
            // MinRangeSpeed change reaches the source only on the next such call.
            speed.RangeMax = MaxRangeSpeed;
            speed.RangeMin = MinRangeSpeed;
            acc.RangeMax = MaxRangeAcc;
            acc.RangeMin = MinRangeAcc;

            //Fix for wendy
            speed.TestSource = null;
            // As a result, any TestSource assigned elsewhere is dropped on every range change,
            // every write and every read.
            acc.TestSource = null;
        }

        /// <summary>
        /// Writes this channel's configuration into the container. The steps run in order: ranges,
        /// custom flag, speed block, status manager masks, optional standstill logic blocks, test
        /// values, monitoring block, metadata.
        /// </summary>
        public virtual void WriteToContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name + "(configContainer.Index: " + configContainer.Index + ", channelNo: " + ChannelNo + ")");
            }

            // Pushes the current ranges to the sources before anything reads them.
            UpdateRanges();

            // Metadata block 1 is a key-value store shared by the channels. The keys written below
            // carry ChannelNo, so channels do not overwrite each other.
            var measurementStorageDst = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            // Stores GetCustomSettings(MEASUREMENT_GROUP). For redundant channel 2 this is true
            // whenever any flag was stored for it.
            measurementStorageDst.SetValue(string.Format(MEASUREMENT_CUSTOM, ChannelNo), GetCustomSettings(MEASUREMENT_GROUP));

            // In redundant mode only channel 1 writes the display ranges. Channel 2 leaves the
            // stored ones alone.
            if (IsNotRedundant || !IsRedundantChannel2) 
            {
                measurementStorageDst.SetValue(string.Format(MINRANGE_SPEED, ChannelNo), MinRangeSpeed);
                measurementStorageDst.SetValue(string.Format(MAXRANGE_SPEED, ChannelNo), MaxRangeSpeed);
                measurementStorageDst.SetValue(string.Format(MINRANGE_ACC, ChannelNo), MinRangeAcc);
                measurementStorageDst.SetValue(string.Format(MAXRANGE_ACC, ChannelNo), MaxRangeAcc);
            }

            // The derived type writes its speed block here, after the current ranges were pushed
            // to the sources.
            WriteMeasureSpeedToContainer(configContainer);

            //StatusManager
            var blkStatusMgr = configContainer.GetBlock<PelraVia.GeneratedCode.StatusManager>(_ba_StatusManager);
            // The temperature alarm is set to 70 and the shutdown to 85 each time a channel
            // writes.
            blkStatusMgr.Temperaturealarm = 70;
            blkStatusMgr.Temperatureshutdown = 85;
            
            //Ok
            blkStatusMgr.Internalstate[ChannelNo - 1].Expectationvalue = 0;
            // Entry ChannelNo - 1, so channel 1 uses entry 0. The mask comes from
            // GetChannelNOkMask and depends on the feeder's bypass options and on whether the
            // sensor is Hall.
            blkStatusMgr.Internalstate[ChannelNo - 1].Internalstatusmask = (int)GetChannelNOkMask(ChannelNo);

            //MeasurementNotOk
            _statusManager_NokValue_BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, GetExtendedChannelNOkMask(ChannelNo));

            //MeasurementDelayedOk
            blkStatusMgr.Internalstate[ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET - 1].Expectationvalue = 0;
            // Delayed entry at ChannelNo + IDX_STATUS_DELAYED_CH_OFFSET - 1. Its mask is built
            // from the delayed signal and sensor constants.
            blkStatusMgr.Internalstate[ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET - 1].Internalstatusmask = (int)GetChannelDelayedNOkMask(ChannelNo);

            //CheckChannelOKInStandstill
            if (CheckChannelOKInStandstill())
            {
                //MeasurementNotOk
                blkStatusMgr.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_SENS_ERROR - 1 + (ChannelNo - 1)].Expectationvalue = 0;
                // The sensor error entry is written only in this branch. For non-Hall sensors the
                // sensor bit is part of the channel mask instead.
                blkStatusMgr.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_SENS_ERROR - 1 + (ChannelNo - 1)].Internalstatusmask = (int)GetSensErrorMask(ChannelNo);

                // Two logic blocks are allocated with this channel's tag. Index 0 combines sensor
                // error with standstill. Index 1 combines channel NOK with that result.
                // ReadFromContainer expects exactly this order and these settings.
                var logicBlkLst = ProfileHelper.AllocBlocks<LogicBlock>(configContainer, BlockAddress.COMPONENT_LOGIC, 2, x => { x.Tag = tag; });

                var logicBlkSensError = logicBlkLst[0];
                // Value 1 of the first block is the input of the second block, so this address
                // must be set before Input[1] below.
                _ba_LogicBlockSensError = logicBlkSensError.Address.GetValueAddr(1);
                logicBlkSensError.Nofusedinputs = 2;
                // Input count, Type and inversion mask must stay equal to the values
                // ReadFromContainer checks, or reading the container throws
                // ProfileConstandException.
                logicBlkSensError.Type = 0;
                logicBlkSensError.Inversionmask = 0;
                logicBlkSensError.Input[0] = _ba_StatusManager_SensError;
                logicBlkSensError.Input[1] = _ba_standstill;

                var logicBlkChNotOk = logicBlkLst[1];
                _ba_LogicBlockChNotOk = logicBlkChNotOk.Address.GetValueAddr(1);
                // Value 1 of the second block is the NOK result and value 2 is the OK result.
                _ba_LogicBlockChOk = logicBlkChNotOk.Address.GetValueAddr(2);
                logicBlkChNotOk.Nofusedinputs = 2;
                logicBlkChNotOk.Type = 1;
                logicBlkChNotOk.Inversionmask = 0;
                logicBlkChNotOk.Input[0] = _ba_StatusManager_NokValue;
                logicBlkChNotOk.Input[1] = _ba_LogicBlockSensError;


                //MeasurementDelayedNotOk
                blkStatusMgr.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_SENS_DELAYED_ERROR - 1 + (ChannelNo - 1)].Expectationvalue = 0;
                blkStatusMgr.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_SENS_DELAYED_ERROR - 1 + (ChannelNo - 1)].Internalstatusmask = (int)GetSensErrorDelayedMask(ChannelNo);
                // Data source built from the second block's index. MeasurementNotOkBlockDataSource
                // returns it, and so it reaches the gauges' COK entry.
                _LogicBlock_NokValue_BlockDataSource = LogicBlockDataSourceHelper.CreateLogicResultBDS(logicBlkChNotOk.Index);

                // A second pair with the same layout is allocated for the delayed status. The tag
                // order gives 4 blocks per channel in total.
                var logicBlkLstDelayed = ProfileHelper.AllocBlocks<LogicBlock>(configContainer, BlockAddress.COMPONENT_LOGIC, 2, x => { x.Tag = tag; });

                // Same layout as the first pair, with the delayed sensor error and delayed NOK
                // entries as inputs. ReadFromContainer expects these blocks at positions 2 and 3.
                var logicBlkDelayedSensError = logicBlkLstDelayed[0];
                _ba_LogicBlockDelayedSensError = logicBlkDelayedSensError.Address.GetValueAddr(1);
                logicBlkDelayedSensError.Nofusedinputs = 2;
                logicBlkDelayedSensError.Type = 0;
                logicBlkDelayedSensError.Inversionmask = 0;
                logicBlkDelayedSensError.Input[0] = _ba_StatusManager_DelayedSensError;
                logicBlkDelayedSensError.Input[1] = _ba_standstill;

                var logicBlkDelayedChNotOk = logicBlkLstDelayed[1];
                _ba_LogicBlockDelayedChNotOk = logicBlkDelayedChNotOk.Address.GetValueAddr(1);
                _ba_LogicBlockDelayedChOk = logicBlkDelayedChNotOk.Address.GetValueAddr(2);
                logicBlkDelayedChNotOk.Nofusedinputs = 2;
                logicBlkDelayedChNotOk.Type = 1;
                logicBlkDelayedChNotOk.Inversionmask = 0;
                logicBlkDelayedChNotOk.Input[0] = _ba_StatusManager_DelayedNokValue;
                logicBlkDelayedChNotOk.Input[1] = _ba_LogicBlockDelayedSensError;
            }

            // Both wrappers write into this one block. ReadFromContainer recovers the target from
            // which of them has its bypass set.
            var blockTvManagerInt32 = configContainer.GetBlock<PelraVia.GeneratedCode.TestValueManagerInteger>(_ba_TestManager);
            // A test value bypasses the measured value only when enabled, only for the selected
            // target, and never in redundant mode.
            speed_with_test_value.EnableTestValueBypass = Testvalue_Enabled && ((byte)_testValueSourceSelect == 0) && !IsRedundant;
            acc_with_test_value.EnableTestValueBypass = Testvalue_Enabled && _testValueSourceSelect == TestvalueSourceSelect.ACCELERATION && !IsRedundant;
            int testValueInt = 0;
            // The test value is stored in thousandths: 1.5 becomes 1500. If the text does not
            // parse as an integer, 0 is written.
            int.TryParse(Math.Round(Testvalue * 1000, 0).ToString("0"), out testValueInt);
            // The same value and timeout go to both wrappers; only EnableTestValueBypass marks the
            // active target. Example: 12.3456 becomes 12345.6, rounds to 12346 and reads back as
            // 12.346.
            speed_with_test_value.TestValue = testValueInt;
            speed_with_test_value.Timeout = Timeout;
            acc_with_test_value.TestValue = testValueInt;
            acc_with_test_value.Timeout = Timeout;
            // Both wrappers write into the same test value manager block.
            speed_with_test_value.Write(blockTvManagerInt32);
            acc_with_test_value.Write(blockTvManagerInt32);

            // Sets the same tag values as InitBlockAddresses. The logic blocks above were
            // allocated with the tag as it stood before this switch.
            switch (ChannelNo)
            {
                case 1:
                {
                    tag = 97;
                    break;
                }
                case 2:
                {
                    tag = 98;
                    break;
                }
            }

            // Tag 113 is used for channel 1 and tag 114 for any other channel. The monitor reads
            // value 1 of the test value manager.
            var monitorDataSpeed = ProfileHelper.AllocBlocks<PelraVia.GeneratedCode.MonitoringInteger>(configContainer, BlockAddress.COMPONENT_MONITORING, 1, x => { x.Tag = (ChannelNo == 1) ? (ushort)113 : (ushort)114; });
            monitorDataSpeed[0].Datasource = blockTvManagerInt32.Address.GetValueAddr(1);

            // Stored on every write. ReadFromContainer reads it with a fallback of false.
            measurementStorageDst.SetValue(string.Format(TESTVALUETOCURRENTOUT, ChannelNo), TestvalueToCurrentOut_Enabled);

            // A switched-off channel gets no dashboard metadata.
            if (!ChannelOff)
            {
                BlockAddress ba_SpeedMeasurementState = new BlockAddress((byte)BlockAddress.COMPONENT_SPEEDSTATUSDATA, ChannelNo);

                // The metadata builder reads the logic block addresses set earlier in this method,
                // so it has to come after the status manager section.
                WriteMetadataToContainer<StatusDataSpeedExt>(configContainer, ba_SpeedMeasurementState);
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Hook for derived types. The base ignores both arguments and returns the general BYPASS
        /// bit.
        /// </summary>
        protected virtual uint GetBypassMask(uint BypassChXBDS, SystemStateConst ssc)
        {
            return ssc.BYPASS;
        }

        /// <summary>
        /// Builds all GUI and data metadata for the channel, then stores it back into the
        /// container. Channels 1 to 4 get names and point ids. Bypass and test-flag sources are set
        /// only for channels 1 and 2.
        /// </summary>
        protected virtual void WriteMetadataToContainer<T>(DravaRia.AtgCommunication.AtgContainer container, DravaRia.AtgCommunication.BlockAddress ba_SpeedMeasurementState)
        {
            // Works on the card's status metadata document and stores it back with
            // SetStatusMetaData at the end of the method.
            var metaData = ProfileHelper.GetStatusMetaData(container);
            // Both paths stay empty for channels outside 1 to 4. The trend keys then start with
            // '.', and AddTimeDataWidgets receives an empty path.
            string MetaDataGuiPath_TimeDataTrend = "";
            string MetaDataGuiPath_TimeDataFft = "";
            switch (ChannelNo)
            {
                case 1:
                {
                    MetaDataGuiPath_TimeDataTrend = "GUI.Channels.1.TimeDataWidgets.Trend";
                        MetaDataGuiPath_TimeDataFft = "GUI.Channels.1.TimeDataWidgets.FFT";

                        //New Widget
                        metaData.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                        // Uses _feeder without a null check.
                        metaData.SetElement("GUI.Channels.1.PointId.C", _feeder.PointId);

                        metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
                        metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", _feeder.PointId);
                        break;
                }
                case 2:
                {
                        MetaDataGuiPath_TimeDataTrend = "GUI.Channels.2.TimeDataWidgets.Trend";
                        MetaDataGuiPath_TimeDataFft = "GUI.Channels.2.TimeDataWidgets.FFT";

                        //New Widget
                        metaData.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                        metaData.SetElement("GUI.Channels.2.PointId.C", _feeder.PointId);

                        metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
                        metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", _feeder.PointId);
                        break;
                }
                case 3:
                {
                        MetaDataGuiPath_TimeDataTrend = "GUI.Channels.3.TimeDataWidgets.Trend";
                        MetaDataGuiPath_TimeDataFft = "GUI.Channels.3.TimeDataWidgets.FFT";

                        //New Widget
                        metaData.SetElement("GUI.Channels.3.Name.TT", "lblChannel3");
                        metaData.SetElement("GUI.Channels.3.PointId.C", _feeder.PointId);

                        metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C3", "CH3") + ".TT", "lblPointId3");
                        metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C3", "CH3") + ".C", _feeder.PointId);
                        break;
                }
                case 4:
                {
                        MetaDataGuiPath_TimeDataTrend = "GUI.Channels.4.TimeDataWidgets.Trend";
                        MetaDataGuiPath_TimeDataFft = "GUI.Channels.4.TimeDataWidgets.FFT";

                        //New Widget
                        metaData.SetElement("GUI.Channels.4.Name.TT", "lblChannel4");
                        metaData.SetElement("GUI.Channels.4.PointId.C", _feeder.PointId);

                        metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C4", "CH4") + ".TT", "lblPointId4");
                        metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C4", "CH4") + ".C", _feeder.PointId);
                        break;
                }
            }

            //UI Widgets
            SystemStateConst ssc = new SystemStateConst();

            //Create blockreferences
            BlockDataSource statusCh1BDS = null;
            // Going by their use below, statusCh1BDS is the channel NOK state and statusCh2BDS the
            // sensor state. bypassCh1BDS is the signal state and bypassCh2BDS the
            // test-value-active flag.
            BlockDataSource statusCh2BDS = null;
            BlockDataSource bypassCh1BDS = null;
            BlockDataSource bypassCh2BDS = null;

            // Card health is not OK on software error, hardware error, not operational or
            // temperature shutdown.
            BlockDataSource canExitIrqBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4,
                ssc.SW_ERR | ssc.HW_ERR | ssc.STATUS_NOT_OPERATIONAL | ssc.TEMP_SHUTDOWN);

            // Channel NOK state from GetExtendedChannelNOkMask, the same mask WriteToContainer
            // uses for its SystemStatus data source.
            statusCh1BDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, GetExtendedChannelNOkMask(ChannelNo));

            // For channels other than 1 and 2, the sensor, signal and test flag sources stay null
            // and are written as null.
            switch (ChannelNo)
            {
                case 1:
                {
                    statusCh2BDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, ssc.SENSOR_IDX1_NOK);
                    bypassCh1BDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, ssc.SIGNAL_AC_IDX1_NOK);
                    bypassCh2BDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, ssc._TEST_VALUE_1_ACTIVE);
                    break;
                }
                case 2:
                {
                    statusCh2BDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, ssc.SENSOR_IDX2_NOK);
                    bypassCh1BDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, ssc.SIGNAL_AC_IDX2_NOK);
                    // In redundant mode both channels show the test flag of test value 1.
                    bypassCh2BDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, IsRedundant ? ssc._TEST_VALUE_1_ACTIVE : ssc._TEST_VALUE_2_ACTIVE);
                    break;
                }
            }

            //CheckChannelOKInStandstill
            if (CheckChannelOKInStandstill())
            {
                // Replaces the two status-bit sources with logic block results. When called from
                // WriteToContainer, the _ba_LogicBlock addresses were set just before; the sensor
                // field then shows the sensor-error-with-standstill result.
                statusCh2BDS = LogicBlockDataSourceHelper.CreateLogicResultBDS(_ba_LogicBlockSensError._Index);
                statusCh1BDS = LogicBlockDataSourceHelper.CreateLogicResultBDS(_ba_LogicBlockChNotOk._Index);
            }

            // Widget id such as GUI.Channels.1.Widgets.COK; every field below is a child of it.
            var channelOkWidgetsId = MetaDataGuiPath + ".Widgets." + "COK";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, channelOkWidgetsId, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            metaData.SetElement(channelOkWidgetsId + ".HeadFlag.TrueColor.C", "ChNotOk");
            metaData.SetElement(channelOkWidgetsId + ".HeadFlag.FalseColor.C", "Ok");
            // The head flag shows the channel NOK state: true is coloured ChNotOk and false is
            // coloured Ok.
            metaData.SetElement(channelOkWidgetsId + ".HeadFlag.State.DS", statusCh1BDS);

            // Field numbers are 1-based and depend on which optional fields were added before, so
            // the order of these blocks sets the display order.
            int fieldNo = 1;

            // The same condition adds BYPASS to GetChannelNOkMask, so this field appears exactly
            // when the bypass bit is part of the channel mask. fieldNo is incremented before use,
            // so the first field is number 2.
            if (_feeder.BypassAffectsCokViewModel.BypassAffectsCokAvailable && _feeder.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                fieldNo++;
                var count = fieldNo.ToString();
                var bypassBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, ssc.BYPASS);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(count) + ".TT", "lblProtection");
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(count, 1) + ".DS", bypassBDS);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(count, 1) + ".C", "ChNotOk");
                // Each field pairs a data-driven state 1 coloured ChNotOk with a constant true
                // state 2 coloured Ok.
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(count, 2) + ".C", true);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(count, 2) + ".C", "Ok");
                // Also writes the card-level notification for this bypass, passing this channel's
                // number.
                StatusHelper.WriteCardBypassAffectsCokNotification(metaData, _ba_SystemState, ChannelNo);
            }

            // Matches the BYPASS_CH1 bit that GetChannelNOkMask adds under the same condition.
            if (_feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                fieldNo++;
                var count = fieldNo.ToString();
                var bypCh1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, ssc.BYPASS_CH1);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(count) + ".TT", "lblNoBypass1To2");
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(count, 1) + ".DS", bypCh1);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(count, 1) + ".C", "ChNotOk");
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(count, 2) + ".C", true);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(count, 2) + ".C", "Ok");
                StatusHelper.WriteBypass1and2AffectsCokNotification(metaData, _ba_SystemState, ChannelNo);
            }

            // Matches the BYPASS_CH2 bit that GetChannelNOkMask adds under the same condition.
            if (_feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                fieldNo++;
                var count = fieldNo.ToString();
                var bypCh2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, ssc.BYPASS_CH2);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(count) + ".TT", "lblNoBypass4To5");
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(count, 1) + ".DS", bypCh2);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(count, 1) + ".C", "ChNotOk");
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(count, 2) + ".C", true);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(count, 2) + ".C", "Ok");
                StatusHelper.WriteBypass4and5AffectsCokNotification(metaData, _ba_SystemState, ChannelNo);
            }

            // Sensor health is shown unless the sensor is a Hall sensor without an active load
            // resistor.
            if (!isHallSensor() || CheckChannelOKInStandstill())
            {
                fieldNo++;
                var count = fieldNo.ToString();
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(count) + ".TT", "lblSensor");
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(count, 1) + ".DS", statusCh2BDS);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(count, 1) + ".C", "ChNotOk");
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(count, 2) + ".C", true);
                metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(count, 2) + ".C", "Ok");
            }

            // The signal and card health fields are always added. With no bypass options and a
            // non-Hall sensor, sensor is field 2, signal 3 and card health 4. A Hall sensor
            // without an active load resistor drops the sensor field, so signal becomes 2 and card
            // health 3.
            fieldNo++;
            var counter = fieldNo.ToString();
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lblSignal");
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(counter, 1) + ".DS", bypassCh1BDS);
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(counter, 1) + ".C", "ChNotOk");
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(counter, 2) + ".C", true);
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(counter, 2) + ".C", "Ok");

            fieldNo++;
            counter = fieldNo.ToString();
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lblCardHealth");
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(counter, 1) + ".DS", canExitIrqBDS);
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(counter, 1) + ".C", "ChNotOk");
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(counter, 2) + ".C", true);
            metaData.SetElement(channelOkWidgetsId + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(counter, 2) + ".C", "Ok");

            // Widget id such as GUI.Channels.1.Widgets.WarningFlags, holding the gap warning and
            // overflow flags.
            var warningFlagsId = MetaDataGuiPath + ".Widgets." + "WarningFlags";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(metaData, warningFlagsId, 1, GuiWidgetOrder.WARNING_FLAGS, "lblWarningFlags");
            // Warning flag numbering starts at 2.
            fieldNo = 1;
            // fieldNo is reused from the widget above. With this reset, gap warning is flag 2 and
            // overflow is flag 3.
            fieldNo++;
            counter = fieldNo.ToString();
            metaData.SetElement(warningFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_NAME(counter) + ".TT", "lblGap");
            metaData.SetElement(warningFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(counter) + ".C", "ChNotOk");
            metaData.SetElement(warningFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(counter) + ".C", "Ok");
            // Reads the gap warning bit from the status block passed in rather than from
            // gapwarning.ValueSource, although both use the same field.
            metaData.SetElement(warningFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_STATE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, y => y._GapWarning, 1, 1));
            fieldNo++;
            counter = fieldNo.ToString();
            metaData.SetElement(warningFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_NAME(counter) + ".TT", "lblOverflow");
            metaData.SetElement(warningFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(counter) + ".C", "ChNotOk");
            metaData.SetElement(warningFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(counter) + ".C", "Ok");
            metaData.SetElement(warningFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_STATE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(ba_SpeedMeasurementState, y => y._Overflow, 2, 1));

            // Status flags start at 1. The test-value flag is first only when test values are
            // enabled.
            fieldNo = 0;
            // With test values enabled, the test flag is 1 and standstill is 2; otherwise
            // standstill is 1. In redundant mode, rotation direction follows standstill.
            var statusFlagsId = MetaDataGuiPath + ".Widgets." + "StatusFlagsSpeed";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(metaData, statusFlagsId, 1, GuiWidgetOrder.STATUS_FLAGS, "lblStatusFlags");
            if (Testvalue_Enabled)
            {
                fieldNo++;
                counter = fieldNo.ToString();
                metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_NAME(counter) + ".TT", "lblTestValue");
                metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(counter) + ".C", "Blue");
                metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(counter) + ".C", "Gray");
                metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_STATE(counter) + ".DS", bypassCh2BDS);

                // Per-channel state under a shared TestValueActive entry. The text and order keys
                // are the same for every channel, so each channel writes identical values to them.
                metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "TestValueActive", ChannelNo) + ".DS", bypassCh2BDS);
                metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "TestValueActive") + ".TT", "lblTestValueActive");
                metaData.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "TestValueActive") + ".C", 500);
            }
            fieldNo++;
            counter = fieldNo.ToString();
            metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_NAME(counter) + ".TT", "lblStandstill");
            metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(counter) + ".C", "Blue");
            metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(counter) + ".C", "Gray");
            metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_STATE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, y => y._Standstill, 1, 1));
            // Rotation direction appears only in redundant mode.
            if (IsRedundant)
            {
                fieldNo++;
                counter = fieldNo.ToString();
                metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_NAME(counter) + ".TT", "lblRotationDir");
                metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(counter) + ".C", "Blue");
                metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(counter) + ".C", "Gray");
                metaData.SetElement(statusFlagsId + UIMetaDataFlagsWidgetPaths.FLAG_STATE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, y => y._RotDirection, 1, 1));
            }

            // Reset to 1 and incremented before use, so the first status value is field 2. The
            // order is speed 2, min 3, max 4, acceleration 5, sensor min 6 and sensor max 7, then
            // in static mode trigger min 8 and max 9.
            fieldNo = 1;
            var statusValuesId = MetaDataGuiPath + ".Widgets." + "StatusValues";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, statusValuesId, 2, GuiWidgetOrder.STATUS_VALUES, "lblStatusValues");
            fieldNo++;
            counter = fieldNo.ToString();
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lblSpeed");
            // Speed uses the source's own ValueSource, Scale and Offset. The min and max fields
            // below are built here with a fixed 0.001 scale and 0 offset.
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".DS", speed.ValueSource);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".S", speed.Scale);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".O", speed.Offset);
            // Speed, min, max and acceleration take their validity from the channel NOK source.
            // The voltage values carry no validity source.
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(counter) + ".DS", statusCh1BDS);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(counter) + ".C", "unit_rotations_per_minute");

            fieldNo++;
            counter = fieldNo.ToString();
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lbl___min");
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, y => y._MinSpeed));
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".S", 0.001f);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".O", 0.0f);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(counter) + ".DS", statusCh1BDS);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(counter) + ".C", "unit_rotations_per_minute");

            fieldNo++;
            counter = fieldNo.ToString();
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lbl___max");
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, y => y._MaxSpeed));
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".S", 0.001f);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".O", 0.0f);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(counter) + ".DS", statusCh1BDS);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(counter) + ".C", "unit_rotations_per_minute");

            fieldNo++;
            counter = fieldNo.ToString();
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lblAcc");
            // Acceleration also takes its own source's scale and offset, like speed.
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".DS", acc.ValueSource);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".S", acc.Scale);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".O", acc.Offset);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(counter) + ".DS", statusCh1BDS);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(counter) + ".C", "unit_rotations_per_minute_per_second");

            fieldNo++;
            counter = fieldNo.ToString();
            // Sensor min and max are Int16 millivolt values; the 0.001 scale shows them in volts.
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lblSensSigMin");
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, Int16>(ba_SpeedMeasurementState, y => y._SensMin));
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".S", 0.001f);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".O", 0.0f);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(counter) + ".C", "unit_volt");

            fieldNo++;
            counter = fieldNo.ToString();
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lblSensSigMax");
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, Int16>(ba_SpeedMeasurementState, y => y._SensMax));
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".S", 0.001f);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".O", 0.0f);
            metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(counter) + ".C", "unit_volt");

            // Trigger levels are shown only in static input mode, the only mode that uses them.
            if (Inputmode == InputModeSelect.STATIC)
            {
                fieldNo++;
                counter = fieldNo.ToString();
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lblTrigLvlMin");
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, Int16>(ba_SpeedMeasurementState, y => y._TriggerLevelMin));
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".S", 0.001f);
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".O", 0.0f);
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(counter) + ".C", "unit_volt");

                fieldNo++;
                counter = fieldNo.ToString();
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_NAME(counter) + ".TT", "lblTrigLvlMax");
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, Int16>(ba_SpeedMeasurementState, y => y._TriggerLevelMax));
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".S", 0.001f);
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(counter) + ".O", 0.0f);
                metaData.SetElement(statusValuesId + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(counter) + ".C", "unit_volt");
            }

            // Trend widget for speed, written under this channel's TimeDataWidgets.Trend path.
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".UIType.Name.C", "Trend");
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".UIType.Version.C", 1);
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".UIPriority.C", 2);
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".UIOrder.C", 10);
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".Name.TT", speed.DisplayNameStringId);
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".UnitId.C", speed.UnitId);
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".ValueRangeMin.C", 0d);
            // The trend range is 0 to Maximumspeed, not the editable display range.
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".ValueRangeMax.C", Maximumspeed);
            // The trend shows the same ValueSource, scale and offset as the speed status value.
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".Value.DS", speed.ValueSource);
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".Value.S", speed.Scale);
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".Value.O", speed.Offset);
            metaData.SetElement(MetaDataGuiPath_TimeDataTrend + ".Value.TD", 100);

            AddTimeDataWidgets(metaData, MetaDataGuiPath_TimeDataFft);

            if (speed != null)
            {
                metaData.SetElement(MetaDataDataPath + ".Speed.DS", speed.ValueSource);
                // Unit ids on the data side go through GetUnitId before they are written, unlike
                // the GUI keys above, which store the raw id.
                metaData.SetElement(MetaDataDataPath + ".Speed.U", i18nManager.GetUnitId(speed.UnitId));
                metaData.SetElement(MetaDataDataPath + ".Speed.IV", true);
                // Scale and offset are written only when they differ from the neutral values 1 and
                // 0.
                if (speed.Scale != 1)
                {
                    metaData.SetElement(MetaDataDataPath + ".Speed.S", speed.Scale);
                }
                if (speed.Offset != 0)
                {
                    metaData.SetElement(MetaDataDataPath + ".Speed.O", speed.Offset);
                }
            }
            metaData.SetElement(MetaDataDataPath + ".PointId.C", _feeder.PointId);
            // Uses the same source as the COK head flag, so it also switches to the logic result
            // for a Hall sensor with an active load resistor.
            metaData.SetElement(MetaDataDataPath + ".ChannelOK.DS", statusCh1BDS);
            metaData.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
            metaData.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);
            metaData.SetElement(MetaDataDataPath + ".SpeedMin.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, y => y._MinSpeed));
            metaData.SetElement(MetaDataDataPath + ".SpeedMin.O", 0.0f);
            metaData.SetElement(MetaDataDataPath + ".SpeedMin.S", 0.001f);
            metaData.SetElement(MetaDataDataPath + ".SpeedMin.U", i18nManager.GetUnitId(speed.UnitId));
            metaData.SetElement(MetaDataDataPath + ".SpeedMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, y => y._MaxSpeed));
            metaData.SetElement(MetaDataDataPath + ".SpeedMax.O", 0.0f);
            metaData.SetElement(MetaDataDataPath + ".SpeedMax.S", 0.001f);
            metaData.SetElement(MetaDataDataPath + ".SpeedMax.U", i18nManager.GetUnitId(speed.UnitId));
            metaData.SetElement(MetaDataDataPath + ".SpeedDiff.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, y => y._DiffSpeed));
            metaData.SetElement(MetaDataDataPath + ".SpeedDiff.O", 0.0f);
            metaData.SetElement(MetaDataDataPath + ".SpeedDiff.S", 0.001f);
            metaData.SetElement(MetaDataDataPath + ".SpeedDiff.U", i18nManager.GetUnitId(speed.UnitId));
            metaData.SetElement(MetaDataDataPath + ".Acceleration.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, y => y._Acceleration));
            metaData.SetElement(MetaDataDataPath + ".Acceleration.O", 0.0f);
            metaData.SetElement(MetaDataDataPath + ".Acceleration.S", 0.001f);
            metaData.SetElement(MetaDataDataPath + ".Acceleration.U", i18nManager.GetUnitId("unit_rotations_per_minute_per_second"));
            metaData.SetElement(MetaDataDataPath + ".SensorVoltageMin.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, Int16>(ba_SpeedMeasurementState, y => y._SensMin));
            metaData.SetElement(MetaDataDataPath + ".SensorVoltageMin.O", 0.0f);
            metaData.SetElement(MetaDataDataPath + ".SensorVoltageMin.S", 0.001f);
            metaData.SetElement(MetaDataDataPath + ".SensorVoltageMin.U", i18nManager.GetUnitId("unit_volt"));
            metaData.SetElement(MetaDataDataPath + ".SensorVoltageMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, Int16>(ba_SpeedMeasurementState, y => y._SensMax));
            metaData.SetElement(MetaDataDataPath + ".SensorVoltageMax.O", 0.0f);
            metaData.SetElement(MetaDataDataPath + ".SensorVoltageMax.S", 0.001f);
            metaData.SetElement(MetaDataDataPath + ".SensorVoltageMax.U", i18nManager.GetUnitId("unit_volt"));
            metaData.SetElement(MetaDataDataPath + ".TriggerLevelMin.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, Int16>(ba_SpeedMeasurementState, y => y._TriggerLevelMin));
            metaData.SetElement(MetaDataDataPath + ".TriggerLevelMin.O", 0.0f);
            metaData.SetElement(MetaDataDataPath + ".TriggerLevelMin.S", 0.001f);
            metaData.SetElement(MetaDataDataPath + ".TriggerLevelMin.U", i18nManager.GetUnitId("unit_volt"));
            metaData.SetElement(MetaDataDataPath + ".TriggerLevelMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, Int16>(ba_SpeedMeasurementState, y => y._TriggerLevelMax));
            metaData.SetElement(MetaDataDataPath + ".TriggerLevelMax.O", 0.0f);
            metaData.SetElement(MetaDataDataPath + ".TriggerLevelMax.S", 0.001f);
            metaData.SetElement(MetaDataDataPath + ".TriggerLevelMax.U", i18nManager.GetUnitId("unit_volt"));
            // The only data value here written without scale, offset or unit.
            metaData.SetElement(MetaDataDataPath + ".CurrentTeeth.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, UInt16>(ba_SpeedMeasurementState, z => z._CurrentTeeth));
            // The data-side speed range is Maximumspeed, matching the trend rather than the
            // editable display range.
            metaData.SetElement(MetaDataDataPath + ".SpeedRangeMax.C", Maximumspeed);
            metaData.SetElement(MetaDataDataPath + ".SpeedRangeMax.U", i18nManager.GetUnitId(speed.UnitId));
            metaData.SetElement(MetaDataDataPath + ".Overflow.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(ba_SpeedMeasurementState, y => y._Overflow, 2, 1));
            metaData.SetElement(MetaDataDataPath + ".Standstill.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, z => z._Standstill, 1, 1));
            metaData.SetElement(MetaDataDataPath + ".SensorError.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, z => z._SensorError, 1, 1));
            metaData.SetElement(MetaDataDataPath + ".GapWarning.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, z => z._GapWarning, 1, 1));
            metaData.SetElement(MetaDataDataPath + ".RotDirection.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, z => z._RotDirection, 1, 1));

            // Example: channel 2 combines BYPASS with BYPASS_CH2 into one mask, so either bit
            // drives Data.IO.BypassCH2.
            UInt32 BypassChXBDS = ChannelNo == 1 ? ssc.BYPASS_CH1 : ssc.BYPASS_CH2;
            // The bypass signal is true on the general bypass or on this channel's bypass. Channel
            // 1 uses BYPASS_CH1 and every other channel BYPASS_CH2.
            var BypassChXSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, ssc.BYPASS | BypassChXBDS);
            var path = string.Format("Data.IO.BypassCH{0}", ChannelNo);
            metaData.SetElement(path + ".DS", BypassChXSource);

            var basicViewModel = BasicViewModelHelper.GetBasicViewModel<WendyMonitorBasicViewModel>(parent.ConfigGroups);
            // Without a basic view model, card name and machine show "-".
            var cardName = basicViewModel != null ? basicViewModel.CardName : "-";
            var machine = basicViewModel != null ? basicViewModel.Machine : "-";

            // Passes the feeder's volt-to-SI factor as a float, plus the physical quantity name of
            // its unit. The ChannelOK path is built from ChannelNo directly.
            CapturableChannelsMetaDataPaths.SetChannelInfo(metaData, ChannelNo, _feeder.PointId, cardName, machine, MeasurementDisplayName, (float)_feeder.Volt2SIFactor, _feeder.UnitId, CommonUIInterface.I18n.Units.GetPhysicalQuantity(_feeder.UnitId).Name, "Data.Channel" + ChannelNo + ".ChannelOK");
            
            ProfileHelper.SetStatusMetaData(container, metaData);
        }

        /// <summary>
        /// Adds the default gauges for speed and acceleration, unless the channel is off.
        /// </summary>
        public void WriteDefaultWidgets(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            if (ChannelOff)
            {
                return;
            }

            var metaData = ProfileHelper.GetStatusMetaData(configContainer);

            // The gauges are built from the test value wrappers, the same objects ScalarSources
            // offers.
            AddWidget(speed_with_test_value, metaData);
            AddWidget(acc_with_test_value, metaData);

            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        private void AddWidget(NumericScalarSource scalarSource, BsonDocument bson)
        {
            // The widget name comes from GetWidgetName, given the source name, the LinGaugeStatic
            // type and MISC plus ChannelNo.
            var widget_ID = MetaDataGuiPath + ".Widgets" + "." + UIMetaDataPaths.GetWidgetName(scalarSource.Name, "LinGaugeStatic", "MISC" + ChannelNo);
            // Null when the channel has no widgets node yet; in that case the gauge is added
            // unconditionally.
            var widgets = (BsonParser.BsonNode)bson.GetElement(MetaDataGuiPath + ".Widgets");
            // A gauge is added only when no widget for this source name exists yet, so widgets the
            // user has set are kept.
            if (widgets == null || ((!widgets.Elements.Any(e => UIMetaDataPaths.GetDataSrcNameFromWidgetName(e.ElementName) == scalarSource.Name))))
            {
                bson.SetElement(widget_ID + ".UIType.Name.C", "LinGaugeStatic");
                bson.SetElement(widget_ID + ".UIType.Version.C", 1);
                bson.SetElement(widget_ID + ".UIPriority.C", 2);
                // The UI order is 140 + ChannelNo, which keeps the channel gauges next to each
                // other.
                bson.SetElement(widget_ID + ".UIOrder.C", 140 + ChannelNo);
                bson.SetElement(widget_ID + ".Name.TT", scalarSource.DisplayNameStringId);
                // The gauge range is the source's RangeMin and RangeMax at the time of the call.
                bson.SetElement(widget_ID + ".MeasRangeMax.C", scalarSource.RangeMax);
                bson.SetElement(widget_ID + ".MeasRangeMin.C", scalarSource.RangeMin);
                bson.SetElement(widget_ID + ".Value.DS", scalarSource.ValueSource);
                bson.SetElement(widget_ID + ".Value.S", (float)scalarSource.Scale);
                bson.SetElement(widget_ID + ".Unit.C", scalarSource.UnitId);
                // MeasurementNotOkBlockDataSource is assigned only by WriteToContainer, so before
                // the first write null is stored here.
                bson.SetElement(widget_ID + ".COK.DS", MeasurementNotOkBlockDataSource);
                bson.SetElement(widget_ID + ".StartValue.C", 0.0d);
            }
        }

        /// <summary>
        /// Get channel not OK mask.
        /// </summary>
        protected virtual uint GetExtendedChannelNOkMask(byte channelNo)
        {
            // Virtual hook; the base returns the plain channel mask. WriteToContainer uses
            // GetChannelNOkMask for the status manager entry and this method for the SystemStatus
            // data source, so an override changes only the latter.
            return GetChannelNOkMask(channelNo);
        }

        /// <summary>
        /// Get channel not OK mask.
        /// </summary>
        public virtual uint GetChannelNOkMask(int channelNo)
        {
            // Combines the fixed card error bits with the optional bypass bits, the channel's
            // signal bit and, for non-Hall sensors, its sensor bit. Example: a non-Hall channel 1
            // with no bypass options gives SW_ERR | HW_ERR | TEMP_SHUTDOWN |
            // STATUS_NOT_OPERATIONAL | SIGNAL_AC_IDX1_NOK | SENSOR_IDX1_NOK.
            var sysStConst = new SystemStateConst();
            uint channelNOkMask = 0;
            channelNOkMask |= sysStConst.SW_ERR;
            channelNOkMask |= sysStConst.HW_ERR;
            channelNOkMask |= sysStConst.TEMP_SHUTDOWN;
            channelNOkMask |= sysStConst.STATUS_NOT_OPERATIONAL;

            // Each bypass bit needs both its Available flag and its enabled flag. The COK widget
            // fields in WriteMetadataToContainer test the same pairs.
            if (_feeder.BypassAffectsCokViewModel.BypassAffectsCokAvailable && _feeder.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                channelNOkMask |= sysStConst.BYPASS;
            }

            if (_feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                channelNOkMask |= sysStConst.BYPASS_CH1;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                channelNOkMask |= sysStConst.BYPASS_CH2;
            }

            // Channels other than 1 and 2 get neither a signal bit nor a sensor bit.
            if (channelNo == 1)
                channelNOkMask |= sysStConst.SIGNAL_AC_IDX1_NOK;
            if (channelNo == 2)
                channelNOkMask |= sysStConst.SIGNAL_AC_IDX2_NOK;

            // For Hall Sensor The Mask must be different if there is a LoadResistor or not
            if (!isHallSensor())
            {
                // GetSensErrorMask returns 0 for channels other than 1 and 2, so this adds nothing
                // for them.
                channelNOkMask |= GetSensErrorMask(channelNo);
            }

            return channelNOkMask;
        }

        /// <summary>
        /// Get delayed channel not OK mask.
        /// </summary>
        public virtual uint GetChannelDelayedNOkMask(int channelNo)
        {
            // Same structure as GetChannelNOkMask but with the delayed signal and sensor bits. The
            // card error and bypass bits are identical.
            var sysStConst = new SystemStateConst();
            uint channelNOkMask = 0;
            channelNOkMask |= sysStConst.SW_ERR;
            channelNOkMask |= sysStConst.HW_ERR;
            channelNOkMask |= sysStConst.TEMP_SHUTDOWN;
            channelNOkMask |= sysStConst.STATUS_NOT_OPERATIONAL;


            if (_feeder.BypassAffectsCokViewModel.BypassAffectsCokAvailable && _feeder.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                channelNOkMask |= sysStConst.BYPASS;
            }

            if (_feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                channelNOkMask |= sysStConst.BYPASS_CH1;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                channelNOkMask |= sysStConst.BYPASS_CH2;
            }

            if (channelNo == 1)
                channelNOkMask |= sysStConst.SIGNAL_AC_IDX1_NOK_DELAYED;
            if (channelNo == 2)
                channelNOkMask |= sysStConst.SIGNAL_AC_IDX2_NOK_DELAYED;
            
            if (!isHallSensor())
            {
                channelNOkMask |= GetSensErrorDelayedMask(channelNo);
            }

            return channelNOkMask;
        }

        /// <summary>
        /// Get sensor error mask.
        /// </summary>
        public uint GetSensErrorMask(int channelNo)
        {
            // One sensor bit for channel 1 or 2, and 0 for any other channel.
            var sysStConst = new SystemStateConst();
            uint channelNOkMask = 0;

            if (channelNo == 1)
                channelNOkMask |= sysStConst.SENSOR_IDX1_NOK;
            if (channelNo == 2)
                channelNOkMask |= sysStConst.SENSOR_IDX2_NOK;

            return channelNOkMask;
        }

        /// <summary>
        /// Get delayed sensor error mask.
        /// </summary>
        public uint GetSensErrorDelayedMask(int channelNo)
        {
            // Delayed form of GetSensErrorMask, also 0 for channels other than 1 and 2.
            var sysStConst = new SystemStateConst();
            uint channelNOkMask = 0;


            if (channelNo == 1)
                channelNOkMask |= sysStConst.SENSOR_IDX1_NOK_DELAYED;
            if (channelNo == 2)
                channelNOkMask |= sysStConst.SENSOR_IDX2_NOK_DELAYED;

            return channelNOkMask;
        }

        /// <summary>
        /// Reads the channel back from the container. When ProfileHelper.checkInactive() is false,
        /// it checks that the logic blocks match what WriteToContainer builds, and throws
        /// ProfileConstandException on any difference.
        /// </summary>
        public virtual void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name + "(configContainer.Index: " + configContainer.Index + ", channelNo: " + ChannelNo + ")");
            }

            // Same metadata block and keys as WriteToContainer.
            var measurementStorageSrc = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            // The flag is loaded through SetCustomSettings, so every Active and Visible condition
            // is re-evaluated right away, before the rest of the read.
            SetCustomSettings(MEASUREMENT_GROUP, measurementStorageSrc.GetValue<bool>(string.Format(MEASUREMENT_CUSTOM, ChannelNo)));

            // The ranges are read before ReadMeasureSpeedFromContainer, and UpdateRanges at the
            // end applies them to the sources.
            InitMinMaxRanges(configContainer);

            ReadMeasureSpeedFromContainer(configContainer);

            if (CheckChannelOKInStandstill())
            {
                // The logic blocks are found by this channel's tag. Their order must match the
                // allocation order in WriteToContainer.
                var logicBlk = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer, BlockAddress.COMPONENT_LOGIC, x => { return x.Tag == tag; });
                // When checks are inactive the count is not verified, and fewer than four blocks
                // make the indexing below throw IndexOutOfRangeException.
                if (!ProfileHelper.checkInactive() && logicBlk.Length != 4)
                {
                    throw new ProfileConstandException("logicBlk.Length");
                }

                // Positions 0 to 3 follow the two allocations in WriteToContainer: sensor error,
                // channel NOK, delayed sensor error, delayed channel NOK.
                var logicBlkSensError = logicBlk[0];
                if (!ProfileHelper.checkInactive())
                {
                    if (logicBlkSensError.Nofusedinputs != 2)
                    {
                        throw new ProfileConstandException("logicBlkSensError.Nofusedinputs");
                    }

                    if (logicBlkSensError.Type != 0)
                    {
                        throw new ProfileConstandException("logicBlkSensError.Type");
                    }

                    if (logicBlkSensError.Inversionmask != 0)
                    {
                        throw new ProfileConstandException("logicBlkSensError.Inversionmask");
                    }

                    // Inputs are compared against this channel's own addresses from
                    // InitBlockAddresses and InitMeasurementSources.
                    if (logicBlkSensError.Input[0] != _ba_StatusManager_SensError)
                    {
                        throw new ProfileConstandException("logicBlkSensError.Input[0]");
                    }

                    if (logicBlkSensError.Input[1] != _ba_standstill)
                    {
                        throw new ProfileConstandException("logicBlkSensError.Input[1]");
                    }
                }
                // The address is taken even when the checks are skipped, because the dashboard and
                // the not-OK sources need it.
                _ba_LogicBlockSensError = logicBlkSensError.Address.GetValueAddr(1);

                var logicBlkChNotOk = logicBlk[1];
                if (!ProfileHelper.checkInactive())
                {
                    if (logicBlkChNotOk.Nofusedinputs != 2)
                    {
                        throw new ProfileConstandException("logicBlkChNotOk.Nofusedinputs");
                    }

                    if (logicBlkChNotOk.Type != 1)
                    {
                        throw new ProfileConstandException("logicBlkChNotOk.Type");
                    }

                    if (logicBlkChNotOk.Inversionmask != 0)
                    {
                        throw new ProfileConstandException("logicBlkChNotOk.Inversionmask");
                    }

                    if (logicBlkChNotOk.Input[0] != _ba_StatusManager_NokValue)
                    {
                        throw new ProfileConstandException("logicBlkChNotOk.Input[0]");
                    }

                    // Compared with the address just taken from block 0, which checks that the two
                    // blocks are chained as written.
                    if (logicBlkChNotOk.Input[1] != _ba_LogicBlockSensError)
                    {
                        throw new ProfileConstandException("logicBlkChNotOk.Input[1]");
                    }
                }

                // The addresses are taken from the blocks found, not recomputed, so they follow
                // the container even when the checks are off.
                _ba_LogicBlockChNotOk = logicBlkChNotOk.Address.GetValueAddr(1);
                _ba_LogicBlockChOk = logicBlkChNotOk.Address.GetValueAddr(2);

                // The delayed pair is checked the same way, against the delayed status manager
                // addresses.
                var logicBlkDelayedSensError = logicBlk[2];
                if (!ProfileHelper.checkInactive())
                {
                    if (logicBlkDelayedSensError.Nofusedinputs != 2)
                    {
                        throw new ProfileConstandException("logicBlkDelayedSensError.Nofusedinputs");
                    }

                    if (logicBlkDelayedSensError.Type != 0)
                    {
                        throw new ProfileConstandException("logicBlkDelayedSensError.Type");
                    }

                    if (logicBlkDelayedSensError.Inversionmask != 0)
                    {
                        throw new ProfileConstandException("logicBlkDelayedSensError.Inversionmask");
                    }

                    if (logicBlkDelayedSensError.Input[0] != _ba_StatusManager_DelayedSensError)
                    {
                        throw new ProfileConstandException("logicBlkDelayedSensError.Input[0]");
                    }

                    if (logicBlkDelayedSensError.Input[1] != _ba_standstill)
                    {
                        throw new ProfileConstandException("logicBlkDelayedSensError.Input[1]");
                    }
                }
                _ba_LogicBlockDelayedSensError = logicBlkDelayedSensError.Address.GetValueAddr(1);

                var logicBlkDelayedChNotOk = logicBlk[3];

                if (!ProfileHelper.checkInactive())
                {
                    if (logicBlkDelayedChNotOk.Nofusedinputs != 2)
                    {
                        throw new ProfileConstandException("logicBlkDelayedChNotOk.Nofusedinputs");
                    }

                    if (logicBlkDelayedChNotOk.Type != 1)
                    {
                        throw new ProfileConstandException("logicBlkDelayedChNotOk.Type");
                    }

                    if (logicBlkDelayedChNotOk.Inversionmask != 0)
                    {
                        throw new ProfileConstandException("logicBlkDelayedChNotOk.Inversionmask");
                    }

                    if (logicBlkDelayedChNotOk.Input[0] != _ba_StatusManager_DelayedNokValue)
                    {
                        throw new ProfileConstandException("logicBlkDelayedChNotOk.Input[0]");
                    }

                    if (logicBlkDelayedChNotOk.Input[1] != _ba_LogicBlockDelayedSensError)
                    {
                        throw new ProfileConstandException("logicBlkDelayedChNotOk.Input[1]");
                    }
                }
                _ba_LogicBlockDelayedChNotOk = logicBlkDelayedChNotOk.Address.GetValueAddr(1);
                _ba_LogicBlockDelayedChOk = logicBlkDelayedChNotOk.Address.GetValueAddr(2);
            }

            // Each wrapper reads its bypass flag, value and timeout from the shared test value
            // manager block.
            var blockTvManagerInt32 = configContainer.GetBlock<PelraVia.GeneratedCode.TestValueManagerInteger>(_ba_TestManager);
            speed_with_test_value.Read(blockTvManagerInt32);
            acc_with_test_value.Read(blockTvManagerInt32);

            // Disabled unless one of the wrappers has its bypass set.
            Testvalue_Enabled = false;

            // If neither bypass is set, the target, value and timeout keep their previous values.
            if (speed_with_test_value.EnableTestValueBypass)
            {
                // Assigns the field, not the property, so Testvaluesourceselect raises no
                // PropertyChanged here.
                _testValueSourceSelect = TestvalueSourceSelect.SPEED;
                Testvalue_Enabled = true;
                // The reverse of the x1000 scaling done on write.
                Testvalue = (double)speed_with_test_value.TestValue / 1000;
                Timeout = (int)speed_with_test_value.Timeout;
            }

            // This is checked after speed. If both bypasses are set, acceleration is the one kept.
            if (acc_with_test_value.EnableTestValueBypass)
            {
                _testValueSourceSelect = TestvalueSourceSelect.ACCELERATION;
                Testvalue_Enabled = true;
                Testvalue = (double)acc_with_test_value.TestValue / 1000;
                Timeout = (int)acc_with_test_value.Timeout;
            }

            // Older containers without this key read as false.
            TestvalueToCurrentOut_Enabled = measurementStorageSrc.GetValueOrFallback(string.Format(TESTVALUETOCURRENTOUT, ChannelNo), false);

            UpdateRanges();
            // The change detector is reset last, so values set while reading do not count as user
            // edits.
            ResetChangeDetector();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        #region Settings

        /// <summary>
        /// Default settings for a new channel. It runs in the constructor, before the change
        /// detector exists.
        /// </summary>
        private void InitSettings()
        {
            // Assigns through the properties, so their side effects run. The MaxRangeSpeed,
            // MinRangeAcc and MaxRangeAcc setters call UpdateRanges, and the Pulseoutfunction and
            // Pulseoutinvers setters run CheckIfSyncPulseIsActive and ignore its result.
            Inputedge = InputEdgeSelect.POSITIVE_EDGE;

            Averaging = true;
            // Sets all three thresholds to the defaults for the sensor type.
            _feeder_RangesAndCoChanged();
            Accdampingtime = 0.1;
            Standstilltime = 10;
            Transmissionratio = 1;
            Offstracking = false;
            Prefrotdirection = WorkmodeSelect.NORMAL;
            Resrotdirection = ResetRotationLevelSelect.HIGH;
            Pulseoutactiv = true;
            ActivateAdvancedSynchronization = true;
            Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
            Pulseoutinvers = WorkmodeSelect.NORMAL;
            // MinRangeSpeed is set before MaxRangeSpeed, whose setter then pushes both values to
            // the speed source through UpdateRanges.
            MinRangeSpeed = 0;
            MaxRangeSpeed = 20000;
            MinRangeAcc = -10000;
            MaxRangeAcc = 10000;

            // Testvaluesourceselect is not set here, unlike in ResetPropertyDefaults. A new
            // channel keeps the field default 0, which the code treats as the speed target.
            Testvalue_Enabled = false;
            Testvalue = 0;
            Timeout = 0;
            TestvalueToCurrentOut_Enabled = false;
        }

        /// <summary>
        /// Resets the advanced group. ForcePropertyChange is used for numbers, so the UI refreshes
        /// even when a value is already at its default.
        /// </summary>
        protected virtual void ResetPropertyDefaults()
        {
            // Touches only settings of the Measurement_O group. Measurement-group settings such as
            // Inputmode, Maximumspeed and the trigger thresholds stay as they are.
            Inputedge = InputEdgeSelect.POSITIVE_EDGE;
            Averaging = true;
            // The gap default depends on the current sensor type.
            PropertyHelper.ForcePropertyChange(x => Gap_Thr_Limit = x, GetDefaultGapThreshold());
            PropertyHelper.ForcePropertyChange(x => Accdampingtime = x, 0.1);
            PropertyHelper.ForcePropertyChange(x => Standstilltime = x, (ushort)10);
            PropertyHelper.ForcePropertyChange(x => Transmissionratio = x, 1);
            Prefrotdirection = WorkmodeSelect.NORMAL;
            Resrotdirection = ResetRotationLevelSelect.HIGH;
            Pulseoutactiv = true;
            ActivateAdvancedSynchronization = true;
            Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
            Pulseoutinvers = WorkmodeSelect.NORMAL;
            PropertyHelper.ForcePropertyChange(x => MinRangeSpeed = x, 0);
            // The maximum display speed is reset to the current Maximumspeed, not to a constant.
            PropertyHelper.ForcePropertyChange(x => MaxRangeSpeed = x, Maximumspeed);
            PropertyHelper.ForcePropertyChange(x => MinRangeAcc = x, -10000);
            PropertyHelper.ForcePropertyChange(x => MaxRangeAcc = x, 10000);
            Testvalue_Enabled = false;
            Testvaluesourceselect = TestvalueSourceSelect.SPEED;
            PropertyHelper.ForcePropertyChange(x => Testvalue = x, 0);
            PropertyHelper.ForcePropertyChange(x => Timeout = x, 0);
            TestvalueToCurrentOut_Enabled = false;
        }

        /// <summary>
        /// Attribute strings starting with '!' name members of this class, as with MinThrLimit in
        /// the threshold validators, so renaming such a member needs the string changed too. Here
        /// both Active and Visible refer to IsNotRedundant.
        /// </summary>
        [Order(10), Group("Measurement"), DisplayName("lblChanneloff"), Description("ttInputchannelactive0inactive1"), Active("!IsNotRedundant"), Visible("!IsNotRedundant")]
        public bool ChannelOff
        {
            get { return _ChannelOff.Convert<bool>(); }
            set
            {
                // Stored as a byte, but exposed as bool. Changing it also refreshes ScalarSources.
                _ChannelOff = value.Convert<byte>();
                RaisePropertyChanged("ChannelOff");
                // ScalarSources returns the same list either way; this notification makes bound
                // consumers read it again.
                RaisePropertyChanged("ScalarSources");
            }
        }

        /// <summary>
        /// STATIC turns on TriggerLimitActive, the auto-set command, the threshold cross-check and
        /// the trigger level status values. CheckFrequency also applies the lower 20000 limit in
        /// STATIC mode.
        /// </summary>
        [Order(60), Group("Measurement"), DisplayName("lblInputmode"), Description("lbl0Staticinputslow1dynamicinputfast"), RangeValidator(Min = "0", Max = "1"), Active("!ChannelNotOff"), Visible("!IsRedundantChannel1")]
        public InputModeSelect Inputmode
        {
            get { return _InputMode; }
            set
            {
                _InputMode = value;
                RaisePropertyChanged("Inputmode");
            }
        }

        /// <summary>
        /// ONCE_PER_ROTATION makes Maximumspeed editable through MaximumSpeedActive.
        /// </summary>
        [Order(20), Group("Measurement"), DisplayName("lblMeasuremode"), Description("lblMessmode01perrot1nperrot2nperrotvariable"), RangeValidator(Min = "0", Max = "2"), Active("!ChannelNotOff"), Visible("!IsRedundantChannel1")]
        public MeasureModeSelect Measuremode
        {
            get { return _MeasureMode; }
            set
            {
                _MeasureMode = value;
                RaisePropertyChanged("Measuremode");
            }
        }

        [Order(100), Group("Measurement_O"), DisplayName("lblInputedge"), Description("lblInputsignaledge0posedge1negedge"), RangeValidator(Min = "0", Max = "1"), Active("!CustomSettingsActive")]
        public InputEdgeSelect Inputedge
        {
            get { return _InputEdge; }
            set
            {
                _InputEdge = value;
                RaisePropertyChanged("Inputedge");
            }
        }

        /// <summary>
        /// Range 1 to 1000. Together with Maximumspeed it gives the pulse frequency checked in
        /// CheckFrequency.
        /// </summary>
        [Order(90), Group("Measurement"), DisplayName("lblNumberofteeth"), Description("lbl11000Numberofteeth"), RangeValidator(Min = "1", Max = "1000"), Active("!ChannelNotOff"), Visible("!IsRedundantChannel1")]
        public ushort Numberofteeth
        {
            get { return _NumberOfTeeth; }
            set
            {
                _NumberOfTeeth = value;
                RaisePropertyChanged("Numberofteeth");
                // Teeth count affects the sync pulse cross-check, so it runs on each change.
                CheckIfSyncPulseIsActive();
            }
        }

        /// <summary>
        /// Kept in the ushort field _Averaging through Convert.
        /// </summary>
        [Order(120), Group("Measurement_O"), DisplayName("lblAveraging"), Description("lblAveraging0off1on"), Active("!CustomSettingsActive")]
        public bool Averaging
        {
            get { return _Averaging.Convert<bool>(); }
            set
            {
                _Averaging = value.Convert<ushort>();
                RaisePropertyChanged("Averaging");
            }
        }

        /// <summary>
        /// Used by CheckFrequency, as the top of the trend and data speed ranges, and as the reset
        /// value for MaxRangeSpeed. Changing it does not change MaxRangeSpeed itself.
        /// </summary>
        [Order(40), Group("Measurement"), DisplayName("lblMaximumspeed"), Description("lblMaximumspeedonlyformessmode2anddigitalglitchinputfilter"), Unit("unit_rotations_per_minute", "false"), RangeValidator(Min = "0", Max = "999999"), Active("!MaximumSpeedActive"), Visible("!IsRedundantChannel1")]
        public int Maximumspeed
        {
            get { return _MaximumSpeed; }
            set
            {
                _MaximumSpeed = value;
                RaisePropertyChanged("Maximumspeed");
                // Calls UpdateRanges.
                UpdateRanges();
            }
        }

        /// <summary>
        /// Range 1 to 50 percent. CheckFrequency scales the pulse frequency by 50 / Symmetry, so
        /// lower values raise the checked frequency.
        /// </summary>
        [Order(50), Group("Measurement"), DisplayName("lblSymmetry"), Description("lblSymmetry050prozentonlyfordigitalglitchinputfilter"), Unit("unit_percent", "false"), RangeValidator(Min = "1", Max = "50"), Active("!SymmetryActive"), Visible("!IsRedundantChannel1")]
        public short Symmetry
        {
            get { return _Symmetry; }
            set
            {
                _Symmetry = value;
                RaisePropertyChanged("Symmetry");
            }
        }

        /// <summary>
        /// The valid range comes from MinThrLimit and MaxThrLimit, so it follows the sensor type.
        /// While thresholds are active, CheckInputRangeSetting requires this value to stay above
        /// Lo_Tr_Thr_Limit.
        /// </summary>
        [Order(70), Group("Measurement"), DisplayName("lblUppertriggerthresholdlimit"), Description("lblUppertriggerthresholdlimitonlyforinputmode0"), Unit("unit_volt", "false"), RangeValidator(Min = "!MinThrLimit", Max = "!MaxThrLimit"), ActionHook("AutoSet", "Set", "lblAutoSetTriggerThreshold"), Active("!TriggerLimitActive")]
        public double Up_Tr_Thr_Limit
        {
            get { return _Up_Tr_Thr_Limit; }
            set
            {
                _Up_Tr_Thr_Limit = value;
                RaisePropertyChanged("Up_Tr_Thr_Limit");
            }
        }

        /// <summary>
        /// Changed together with the upper threshold by the auto-set command and by sensor changes.
        /// </summary>
        [Order(80), Group("Measurement"), DisplayName("lblLowertriggerthresholdlimit"), Description("lblLowertriggerthresholdlimitonlyforinputmode0"), Unit("unit_volt", "false"), RangeValidator(Min = "!MinThrLimit", Max = "!MaxThrLimit"), Active("!TriggerLimitActive")]
        public double Lo_Tr_Thr_Limit
        {
            get { return _Lo_Tr_Thr_Limit; }
            set
            {
                _Lo_Tr_Thr_Limit = value;
                RaisePropertyChanged("Lo_Tr_Thr_Limit");
            }
        }

        /// <summary>
        /// Shares TriggerLimitActive with the thresholds, so it is editable only in static mode
        /// with the channel on.
        /// </summary>
        [Order(85), Group("Measurement"), DisplayName("lblOffsettracking"), Description("lblOffsettracking0off1on"), Active("!TriggerLimitActive"), Visible("!IsRedundantChannel1")]
        public bool Offstracking
        {
            get { return _OffsTracking.Convert<bool>(); }
            set
            {
                _OffsTracking = value.Convert<byte>();
                RaisePropertyChanged("Offstracking");
            }
        }

        /// <summary>
        /// The lower bound is fixed at -25; the upper bound comes from the virtual
        /// GetMaxGapThrLimit.
        /// </summary>
        [Order(130), Group("Measurement_O"), DisplayName("lblGapthresholdlimit"), Description("lblGapthresholdlimitonlyforeddycurrentsensor"), Unit("unit_volt", "false"), RangeValidator(Min = "-25", Max = "!GetMaxGapThrLimit"), Active("!CustomSettingsActive")]
        public double Gap_Thr_Limit
        {
            get { return _Gap_Thr_Limit; }
            set
            {
                _Gap_Thr_Limit = value;
                RaisePropertyChanged("Gap_Thr_Limit");
            }
        }

        /// <summary>
        /// The upper limit for the gap threshold validator. Derived types may change it.
        /// </summary>
        public virtual double GetMaxGapThrLimit
        {
            get
            {
                return 25;
            }
        }

        [Order(140), Group("Measurement_O"), DisplayName("lblAccelerationdampingtime"), Description("lblAccelerationdampingtimedesc"), Unit("unit_second", "false"), RangeValidator(Min = "0", Max = "5"), Active("!CustomSettingsActive")]
        public double Accdampingtime
        {
            get { return _AccDampingTime; }
            set
            {
                _AccDampingTime = value;
                RaisePropertyChanged("Accdampingtime");
            }
        }

        /// <summary>
        /// Whole seconds from 1 to 429.
        /// </summary>
        [Order(150), Group("Measurement_O"), DisplayName("lblStandstilltime"), Description("lblStandstilltimein1secondsteps0inactive0429s32bit100ns"), Unit("unit_second", "false"), RangeValidator(Min = "1", Max = "429"), Active("!CustomSettingsActive")]
        public ushort Standstilltime
        {
            get { return _StandStillTime; }
            set
            {
                _StandStillTime = value;
                RaisePropertyChanged("Standstilltime");
            }
        }

        /// <summary>
        /// Four decimal places match the 0.0001 minimum. Visibility comes from the virtual
        /// TransmissionRatioVisible.
        /// </summary>
        [Order(160), Group("Measurement_O"), DisplayName("lblTransmissionratio"), Description("lbl1_Pro_10000Transmissionratio1100000000000110000000"), DecimalPlaces("4"), RangeValidator(Min = "0.0001", Max = "10000"), Active("!CustomSettingsActive"), Visible("!TransmissionRatioVisible")]
        public double Transmissionratio
        {
            get { return _TransmissionRatio; }
            set
            {
                _TransmissionRatio = value;
                RaisePropertyChanged("Transmissionratio");
            }
        }

        [Order(180), Group("Measurement_O"), DisplayName("lblPreferredrotationdirection"), Description("lblPreferreddirectionofrotation0invert1normal"), RangeValidator(Min = "0", Max = "1"), Active("!CustomSettingsActive")]
        public WorkmodeSelect Prefrotdirection
        {
            get { return _PrefRotDirection; }
            set
            {
                _PrefRotDirection = value;
                RaisePropertyChanged("Prefrotdirection");
            }
        }

        [Order(190), Group("Measurement_O"), DisplayName("lblResetrotationdirection"), Description("lblRotationaldirectionlevelafterreset0low1high"), RangeValidator(Min = "0", Max = "1"), Active("!CustomSettingsActive")]
        public ResetRotationLevelSelect Resrotdirection
        {
            get { return _ResRotDirection; }
            set
            {
                _ResRotDirection = value;
                RaisePropertyChanged("Resrotdirection");
            }
        }

        [Order(200), Group("Measurement_O"), DisplayName("lblPulseoutactive"), Description("lblImpulseoutput0inactive1active"), Active("!CustomSettingsActive")]
        public bool Pulseoutactiv
        {
            get { return _PulseOutActiv.Convert<bool>(); }
            set
            {
                _PulseOutActiv = value.Convert<byte>();
                RaisePropertyChanged("Pulseoutactiv");
            }
        }

        [Order(205), Group("Measurement_O"), DisplayName("lblAdvancedSynchronization"), Description("AdvancedSynchronization"), Active("!CustomSettingsActive")]
        public bool ActivateAdvancedSynchronization
        {
            get { return _activateAdvancedSynchronization; }
            set
            {
                _activateAdvancedSynchronization = value;
                RaisePropertyChanged("ActivateAdvancedSynchronization");
            }
        }

        /// <summary>
        /// Only 0 or 1 pass the regex validator. Setting it reruns CheckIfSyncPulseIsActive, and
        /// the setter ignores the result.
        /// </summary>
        [Order(210), Group("Measurement_O"), DisplayName("lblPulseoutfunction"), Description("lblImpulseoutputfunction0nxperrpm11xperrpm"), ValidValueValidator(TheRegex = "^[01]$"), Active("!CustomSettingsActive")]
        public ImpulseOutputSelect Pulseoutfunction
        {
            get { return _PulseOutFunction; }
            set
            {
                _PulseOutFunction = value;
                RaisePropertyChanged("Pulseoutfunction");
                CheckIfSyncPulseIsActive();
            }
        }

        /// <summary>
        /// Read-only, hidden and always true.
        /// </summary>
        [Order(220), Group("Measurement_O"), DisplayName("lblPeakvalueactive"), Description("lblSpeedpeakvaluestorage0inactive1active"), Active("!CustomSettingsActive"), Visible(false)]
        public bool Peakvalueactiv
        {
            get { return true; }
        }

        /// <summary>
        /// Combined with advanced synchronization, INVERSE triggers the CheckIfSyncPulseIsActive2
        /// finding.
        /// </summary>
        [Order(230), Group("Measurement_O"), DisplayName("lblPulseoutinverse"), Description("lblPulseoutput0normal1inverse"), RangeValidator(Min = "0", Max = "1"), Active("!CustomSettingsActive")]
        public WorkmodeSelect Pulseoutinvers
        {
            get { return _PulseOutInvers; }
            set
            {
                _PulseOutInvers = value;
                RaisePropertyChanged("Pulseoutinvers");
                CheckIfSyncPulseIsActive();
            }
        }

        /// <summary>
        /// Turning it on makes Symmetry and Maximumspeed editable.
        /// </summary>
        [Order(30), Group("Measurement"), DisplayName("lblGlitchsuppression"), Description("lblGlitchsuppression0off1on"), Active("!ChannelNotOff"), Visible("!IsRedundantChannel1")]
        public bool Glitchsuppression
        {
            get { return _GlitchSuppression.Convert<bool>(); }
            set
            {
                _GlitchSuppression = value.Convert<byte>();
                RaisePropertyChanged("Glitchsuppression");
            }
        }

        /// <summary>
        /// The validator limits come from MinDisplaySpeedMin and MinDisplaySpeedMax, which depend
        /// on MaxRangeSpeed. Unlike the other three range setters, this one does not call
        /// UpdateRanges.
        /// </summary>
        [Order(235), Group("Measurement_O"), DisplayName("lblMinRangeSpeed"), Description("lblMinRangeSpeedDesc"), Unit("unit_rotations_per_minute", "false"), RangeValidator(Min = "!MinDisplaySpeedMin", Max = "!MinDisplaySpeedMax"), Active("!CustomSettingsActiveRedundant")]
        public double MinRangeSpeed
        {
            get { return _MinRangeSpeed; }
            set
            {
                _MinRangeSpeed = value;
                RaisePropertyChanged("MinRangeSpeed");
            }
        }

        /// <summary>
        /// Changing it moves the upper limit of MinRangeSpeed through MinDisplaySpeedMax.
        /// </summary>
        [Order(235), Group("Measurement_O"), DisplayName("lblMaxRangeSpeed"), Description("lblMaxRangeSpeedDesc"), Unit("unit_rotations_per_minute", "false"), RangeValidator(Min = "!MaxDisplaySpeedMin", Max = "!MaxDisplaySpeedMax"), Active("!CustomSettingsActiveRedundant")]
        public double MaxRangeSpeed
        {
            get { return _MaxRangeSpeed; }
            set
            {
                _MaxRangeSpeed = value;
                RaisePropertyChanged("MaxRangeSpeed");
                UpdateRanges();
            }
        }

        /// <summary>
        /// Its upper validator limit depends on MaxRangeAcc through MinDisplayAccMax.
        /// </summary>
        [Order(236), Group("Measurement_O"), DisplayName("lblMinRangeAcc"), Description("lblMinRangeAccDesc"), Unit("unit_rotations_per_minute_per_second", "false"), RangeValidator(Min = "!MinDisplayAccMin", Max = "!MinDisplayAccMax"), Active("!CustomSettingsActiveRedundant")]
        public double MinRangeAcc
        {
            get { return _MinRangeAcc; }
            set
            {
                _MinRangeAcc = value;
                RaisePropertyChanged("MinRangeAcc");
                UpdateRanges();
            }
        }

        [Order(237), Group("Measurement_O"), DisplayName("lblMaxRangeAcc"), Description("lblMaxRangeAccDesc"), Unit("unit_rotations_per_minute_per_second", "false"), RangeValidator(Min = "!MaxDisplayAccMin", Max = "!MaxDisplayAccMax"), Active("!CustomSettingsActiveRedundant")]
        public double MaxRangeAcc
        {
            get { return _MaxRangeAcc; }
            set
            {
                _MaxRangeAcc = value;
                RaisePropertyChanged("MaxRangeAcc");
                UpdateRanges();
            }
        }

        /// <summary>
        /// Enables the test value fields through TestValueActive and adds the test flag to the
        /// status widget. The bypass written to the card also needs the matching target and
        /// non-redundant mode.
        /// </summary>
        [Order(240), Group("Measurement_O"), DisplayName("lblTestvalueenabled"), Description("lblTestvalueenableddesc"), Active("!CustomSettingsActive")]
        public bool Testvalue_Enabled
        {
            get { return _testValue_Enabled; }
            set
            {
                _testValue_Enabled = value;
                RaisePropertyChanged("Testvalue_Enabled");
            }
        }

        [Order(250), Group("Measurement_O"), DisplayName("lblTestvaluetarget"), Description("lblTestvaluetargetdesc"), Active("!TestValueActive")]
        public TestvalueSourceSelect Testvaluesourceselect
        {
            get { return _testValueSourceSelect; }
            set
            {
                _testValueSourceSelect = value;
                RaisePropertyChanged("Testvaluesourceselect");
            }
        }

        /// <summary>
        /// The range follows the target through GetMinRangeTest and GetMaxRangeTest. Three decimals
        /// match the integer in thousandths that WriteToContainer stores.
        /// </summary>
        [Order(260), Group("Measurement_O"), DisplayName("lblTestvalue"), Description("lblTestvaluedesc"), RangeValidator(Min = "!GetMinRangeTest", Max = "!GetMaxRangeTest"), DecimalPlaces("3"), Unit("!GetTargetUnit", "false"), Active("!TestValueActive")]
        public double Testvalue
        {
            get { return _testValue; }
            set
            {
                _testValue = value;
                RaisePropertyChanged("Testvalue");
            }
        }

        /// <summary>
        /// Passed unchanged to the Timeout of both wrappers.
        /// </summary>
        [Order(270), Group("Measurement_O"), DisplayName("lblTimeoutvalue"), Description("lblTimeoutdesc"), RangeValidator(Min = "0", Max = "3600"), Unit("unit_second", "false"), Active("!TestValueActive")]
        public int Timeout
        {
            get { return _timeout; }
            set
            {
                _timeout = value;
                RaisePropertyChanged("Timeout");
            }
        }

        [Order(280), Group("Measurement_O"), DisplayName("lblTestvaluetocurrentoutenabled"), Description("lblTestvaluetocurrentoutenableddesc"), Active("!TestValueActive")]
        public bool TestvalueToCurrentOut_Enabled
        {
            get { return _testValueToCurrentOut_Enabled; }
            set
            {
                _testValueToCurrentOut_Enabled = value;
                RaisePropertyChanged("TestvalueToCurrentOut_Enabled");
            }
        }

        #endregion Settings

        #region Overview

        /// <summary>
        /// Hidden overview entries that repeat Measuremode and Maximumspeed. They are active while
        /// the channel is on, even on redundant channel 2.
        /// </summary>
        [Order(10), Group("Measurement"), DisplayName("lblMeasuremode"), Active("!SimpleChannelNotOff"), Visible(false), Important(true)]
        public MeasureModeSelect OverviewLine1
        {
            get { return Measuremode; }
        }

        [Order(20), Group("Measurement"), DisplayName("lblMaximumspeed"), Unit("unit_rotations_per_minute", "false"), Active("!SimpleChannelNotOff"), Visible(false), Important(true)]
        public int OverviewLine2
        {
            get { return Maximumspeed; }
        }

        #endregion Overview

        #region Active

        /// <summary>
        /// Trigger thresholds apply only in static input mode with the channel on.
        /// </summary>
        private bool TriggerLimitActive
        {
            get { return Inputmode == InputModeSelect.STATIC && !ChannelOff; }
        }

        /// <summary>
        /// Symmetry is editable only with glitch suppression on, the channel on and the channel not
        /// redundant channel 2.
        /// </summary>
        private bool SymmetryActive
        {
            get { return (Glitchsuppression && !ChannelOff && !IsRedundantChannel2); }
        }

        private bool MaximumSpeedActive
        {
            // Active when measure mode is fixed one tooth or glitch suppression is on. It is never
            // active while the channel is off or for redundant channel 2.
            get { return (Measuremode == MeasureModeSelect.ONCE_PER_ROTATION) || Glitchsuppression ? (!ChannelOff ? !IsRedundantChannel2 : false) : false; }
        }

        /// <summary>
        /// Gate for most Measurement_O settings: channel on, custom flag stored and true, and not
        /// redundant channel 2.
        /// </summary>
        protected bool CustomSettingsActive
        {
            get { return (!ChannelOff && GetCustomSettings(MEASUREMENT_GROUP) && !IsRedundantChannel2); }
        }
        /// <summary>
        /// The display ranges are editable only when custom settings are active and the channel is
        /// not redundant channel 2.
        /// </summary>
        protected bool CustomSettingsActiveRedundant
        {
            get { return CustomSettingsActive && (IsNotRedundant || !IsRedundantChannel2); }
        }

        /// <summary>
        /// Gate for the target, value, timeout and current-output flag: the CustomSettingsActive
        /// conditions plus Testvalue_Enabled.
        /// </summary>
        private bool TestValueActive
        {
            get { return (!ChannelOff && GetCustomSettings(MEASUREMENT_GROUP) && Testvalue_Enabled && !IsRedundantChannel2); }
        }

        /// <summary>
        /// The setter raises PropertyChanged only for IsNotRedundant itself.
        /// </summary>
        public bool IsNotRedundant
        {
            get
            {
                return _IsNotRedundant;
            }

            set
            {
                _IsNotRedundant = value;
                RaisePropertyChanged("IsNotRedundant");
            }
        }

        /// <summary>
        /// Used by the overview entries, which stay active on redundant channel 2, unlike those
        /// gated by ChannelNotOff.
        /// </summary>
        public bool SimpleChannelNotOff
        {
            get { return (!ChannelOff); }
        }

        /// <summary>
        /// Gate for channel-level settings such as Inputmode and Numberofteeth; redundant channel 2
        /// counts as off here.
        /// </summary>
        public bool ChannelNotOff
        {
            get { return (!ChannelOff && !IsRedundantChannel2); }
        }

        public bool IsRedundantChannel1
        {
            // Also true when not redundant, so the channel-1-only fields stay visible for every
            // channel in that case.
            get { return IsNotRedundant || (IsRedundant && ChannelNo == 1); }
        }

        public bool IsRedundant
        {
            get { return !IsNotRedundant; }
        }

        /// <summary>
        /// Redundant channel 2 loses most editing through the Active conditions above and does not
        /// write the display range keys.
        /// </summary>
        public bool IsRedundantChannel2
        {
            get { return IsRedundant && ChannelNo == 2; }
        }

        #endregion Active

        #region Ranges

        private string GetTargetUnit()
        {
            // Value 0 is the speed target. Any target other than speed or acceleration has no
            // unit.
            if ((byte)Testvaluesourceselect == 0)
            {
                return speed.UnitId;
            }
            else if (Testvaluesourceselect == TestvalueSourceSelect.ACCELERATION)
            {
                return acc.UnitId;
            }

            return "";
        }

        /// <summary>
        /// Range for the trigger thresholds: 0 to 25 V for Hall sensors, -25 to 0 V for others.
        /// </summary>
        protected virtual string MinThrLimit()
        {
            // Returned as strings because the RangeValidator attributes reference these methods by
            // name.
            if (isHallSensor())
            {
                return 0.ToString();

            }

            return (-25).ToString();
        }

        /// <summary>
        /// Example: the non-Hall default upper threshold of -13 V lies inside -25 to 0, and the
        /// Hall default of 15.5 inside 0 to 25.
        /// </summary>
        protected virtual string MaxThrLimit()
        {
            if (isHallSensor())
            {
                return 25.ToString();
            }
            return 0.ToString();
        }

        /// <summary>
        /// A speed test value is limited to 0 to 999999.999. Acceleration is limited to ±1000000.
        /// </summary>
        public double GetMinRangeTest
        {
            // Byte value 0 counts as the speed target, the same test GetTargetUnit and
            // WriteToContainer use. Every other target gets the acceleration range.
            get
            {
                if ((byte)Testvaluesourceselect == 0)
                {
                    return 0;
                }

                return -1000000;
            }
        }

        public double GetMaxRangeTest
        {
            get
            {
                if ((byte)Testvaluesourceselect == 0)
                {
                    return (999999.999);
                }

                return 1000000;
            }
        }

        /// <summary>
        /// Virtual hook for derived types; the base returns true.
        /// </summary>
        protected virtual bool TransmissionRatioVisible
        {
            get 
            { 
                return true; 
            }
        }

        /// <summary>
        /// Fixed lower limit shared by both speed range validators.
        /// </summary>
        public double MinDisplaySpeedMin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The minimum display speed must stay at least 1 below the maximum, clamped to 0..999999.
        /// Example: MaxRangeSpeed 5000 allows a minimum up to 4999.
        /// </summary>
        public double MinDisplaySpeedMax
        {
            get
            {
                // Edge cases: a MaxRangeSpeed of 0 or below yields 0, and 999999 or above yields
                // 999999.
                if (MaxRangeSpeed <= MinDisplaySpeedMin)
                {
                    return MinDisplaySpeedMin;
                }

                if (MaxRangeSpeed >= MaxDisplaySpeedMax)
                {
                    return MaxDisplaySpeedMax;
                }

                return MaxRangeSpeed - 1;
            }
        }

        /// <summary>
        /// The maximum display speed must stay at least 1 above the minimum. Example: MinRangeSpeed
        /// 100 requires a maximum of at least 101.
        /// </summary>
        public double MaxDisplaySpeedMin
        {
            get
            {
                // Edge cases: a MinRangeSpeed of 0 or below yields 0, and 999999 or above yields
                // 999999.
                if (MinRangeSpeed <= MinDisplaySpeedMin)
                {
                    return MinDisplaySpeedMin;
                }

                if (MinRangeSpeed >= MaxDisplaySpeedMax)
                {
                    return MaxDisplaySpeedMax;
                }

                return MinRangeSpeed + 1;
            }
        }

        /// <summary>
        /// Upper limit for MaxRangeSpeed and the clamp for the two derived speed limits above.
        /// </summary>
        public double MaxDisplaySpeedMax
        {
            get
            {
                return 999999;
            }
        }

        /// <summary>
        /// Fixed lower limit for MinRangeAcc and the clamp for the derived acceleration limits.
        /// </summary>
        public double MinDisplayAccMin
        {
            get
            {
                return -1000000;
            }
        }

        /// <summary>
        /// The same 1-unit gap rule is applied to acceleration, within ±1000000.
        /// </summary>
        public double MinDisplayAccMax
        {
            get
            {
                // Example: a MaxRangeAcc of 10000 allows a minimum up to 9999, and -1000000 or
                // below yields -1000000.
                if (MaxRangeAcc <= MinDisplayAccMin)
                {
                    return MinDisplayAccMin;
                }

                if (MaxRangeAcc >= MaxDisplayAccMax)
                {
                    return MaxDisplayAccMax;
                }

                return MaxRangeAcc - 1;
            }
        }

        public double MaxDisplayAccMin
        {
            get
            {
                // Example: a MinRangeAcc of -10000 requires a maximum of at least -9999.
                if (MinRangeAcc <= MinDisplayAccMin)
                {
                    return MinDisplayAccMin;
                }

                if (MinRangeAcc >= MaxDisplayAccMax)
                {
                    return MaxDisplayAccMax;
                }

                return MinRangeAcc + 1;
            }
        }

        /// <summary>
        /// Upper limit for MaxRangeAcc and the clamp for the derived acceleration limits.
        /// </summary>
        public double MaxDisplayAccMax
        {
            get
            {
                return 1000000;
            }
        }

        /// <summary>
        /// Runs only when the thresholds are in use. Upper must be strictly greater than lower.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckInputRangeSetting()
        {
            // Returns null when there is nothing to report. A CheckResult carries the message and
            // the properties to mark.
            CheckResult cr = null;

            // Equal thresholds also fail, since the upper one must be strictly greater.
            if (TriggerLimitActive && Up_Tr_Thr_Limit <= Lo_Tr_Thr_Limit)
            {
                string name = PropertyHelper.GetDisplayName(() => Up_Tr_Thr_Limit, "DixonProfileModule");
                string name2 = PropertyHelper.GetDisplayName(() => Lo_Tr_Thr_Limit, "DixonProfileModule");

                cr = new CheckResult();
                cr.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), name, name2);
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => Up_Tr_Thr_Limit));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => Lo_Tr_Thr_Limit));
            }

            return cr;
        }

        /// <summary>
        /// Checks the pulse frequency first. Only the first failing check is reported.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckFrequency()
        {
            CheckResult cr = null;

            //Check max speed more than 20kHz (above this we have no warranty)
            double c1 = calcToothFrequency();
            // Checked with >, so exactly 20000 passes. The defaults of 20000 rpm and 60 teeth give
            // 20000 Hz, and with symmetry 50, c2 is also 20000, within both input-mode limits.
            if (c1 > 20000)
            {
                cr = new CheckResult();
                cr.Message = string.Format(PropertyHelper.GetLocalizedString("lblSampleFreqTooHighC1", "DixonProfileModule"));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => Maximumspeed));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => Numberofteeth));

                return cr;
            }

            //Check symmetry for min sample frequency of 10kHz
            double c2 = calcShortPulseFrequency(c1);
            // Static input allows an effective frequency up to 20000. Dynamic input allows up to
            // 40000.
            if (Inputmode == InputModeSelect.STATIC && c2 > 20000)
            {
                cr = new CheckResult();
                cr.Message = string.Format(PropertyHelper.GetLocalizedString("lblSymmetryTooLowC2Static", "DixonProfileModule"));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => Symmetry));

                return cr;
            }

            //Check symmetry for min sample frequency of 20kHz
            if (Inputmode == InputModeSelect.DYNAMIC && c2 > 40000)
            {
                cr = new CheckResult();
                // The dynamic message includes calcSymmetry(c1), the smallest symmetry that would
                // pass.
                cr.Message = string.Format(PropertyHelper.GetLocalizedString("lblSymmetryTooLowC2Dynamic", "DixonProfileModule"), calcSymmetry(c1));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => Symmetry));

                return cr;
            }

            return cr;
        }

        /// <summary>
        /// Checked only while custom settings are active; an equal maximum and minimum also fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckAccRangeSettings()
        {
            CheckResult cr = null;

            if (CustomSettingsActive)
            {
                if (MaxRangeAcc <= MinRangeAcc)
                {
                    string name = PropertyHelper.GetDisplayName(() => MaxRangeAcc, "DixonProfileModule");
                    string name2 = PropertyHelper.GetDisplayName(() => MinRangeAcc, "DixonProfileModule");

                    cr = new CheckResult();
                    cr.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), name, name2);
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => MaxRangeAcc));
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => MinRangeAcc));
                }
            }

            return cr;
        }
        /// <summary>
        /// Same rule as CheckAccRangeSettings, applied to the speed display range.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSpeedRangeSettings()
        {
            CheckResult cr = null;

            if (CustomSettingsActive)
            {
                if (MaxRangeSpeed <= MinRangeSpeed)
                {
                    string name = PropertyHelper.GetDisplayName(() => MaxRangeSpeed, "DixonProfileModule");
                    string name2 = PropertyHelper.GetDisplayName(() => MinRangeSpeed, "DixonProfileModule");

                    cr = new CheckResult();
                    cr.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), name, name2);
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => MaxRangeSpeed));
                    cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => MinRangeSpeed));
                }
            }

            return cr;
        }

        /// <summary>
        /// Also called from the Numberofteeth, Pulseoutfunction and Pulseoutinvers setters, which
        /// discard the result.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckIfSyncPulseIsActive()
        {
            CheckResult cr = null;

            // Advanced synchronization conflicts with the one-pulse-per-revolution output when
            // there is more than one tooth.
            if (ActivateAdvancedSynchronization && Numberofteeth > 1 && Pulseoutfunction == ImpulseOutputSelect.ONCE_PER_ROTATION)
            {
                cr = new CheckResult();
                cr.Message = PropertyHelper.GetLocalizedString("msgSyncPulseConfilict1", "DixonProfileModule");
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => Numberofteeth));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => Pulseoutfunction));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => ActivateAdvancedSynchronization));
            }

            return cr;
        }

        [CrossCheckMethod]
        public CheckResult CheckIfSyncPulseIsActive2()
        {
            CheckResult cr = null;

            // Advanced synchronization together with the inverse pulse output is reported whatever
            // the number of teeth.
            if (ActivateAdvancedSynchronization && Pulseoutinvers == WorkmodeSelect.INVERSE)
            {
                string name = PropertyHelper.GetDisplayName(() => ActivateAdvancedSynchronization, "DixonProfileModule");
                string name2 = PropertyHelper.GetDisplayName(() => Pulseoutinvers, "DixonProfileModule");

                cr = new CheckResult();
                cr.Message = PropertyHelper.GetLocalizedString("msgSyncPulseConfilict2", "DixonProfileModule");
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => ActivateAdvancedSynchronization));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty(() => Pulseoutinvers));
            }

            return cr;
        }

        /// <summary>
        /// Pulse frequency in Hz = rpm / 60 * teeth. Example: 20000 rpm with 60 teeth gives 20000
        /// Hz, exactly at the limit. Zero teeth gives 0.
        /// </summary>
        private double calcToothFrequency()
        {
            if (Numberofteeth != 0)
            {
                // The double cast keeps the division exact: 1000 rpm with 3 teeth gives 50 Hz,
                // where integer division would give 48.
                return (double)Maximumspeed / 60 * Numberofteeth;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Frequency scaled to the shortest pulse half at this symmetry, in percent. Example: 20000
        /// Hz at 25 % gives 40000. Zero symmetry gives 0.
        /// </summary>
        private double calcShortPulseFrequency(double c1)
        {
            if (Symmetry != 0)
            {
                return c1 * 50 / Symmetry;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The smallest symmetry that keeps the frequency within 40000, rounded up. Example: c1 =
        /// 30000 gives ceil(37.5) = 38.
        /// </summary>
        private int calcSymmetry(double c1)
        {
            // Algebraically this is c1 * 50 / 40000. It is reached only when c2 exceeds 40000, so
            // c1 is positive and the division is defined.
            return (int)Math.Ceiling(1 / (40000 / c1 / 50));
        }
        #endregion

        #region Measurement

        /// <summary>
        /// The standstill logic result is used when it exists, otherwise the status manager bit.
        /// The chosen source exists only after WriteToContainer has run.
        /// </summary>
        public BsonParser.BlockDataSource MeasurementNotOkBlockDataSource
        {
            get
            {
                if (CheckChannelOKInStandstill())
                {
                    return _LogicBlock_NokValue_BlockDataSource;
                }

                return _statusManager_NokValue_BlockDataSource;
            }
        }

        /// <summary>
        /// These sources switch the same way as the data source above, between the logic block
        /// results and the status manager entries.
        /// </summary>
        public BlockAddress MeasurementNotOkSource
        {
            get
            {
                if (CheckChannelOKInStandstill())
                {
                    return _ba_LogicBlockChNotOk;
                }

                return _ba_StatusManager_NokValue;
            }
        }

        /// <summary>
        /// Delayed NOK is value 1 of the second logic pair's NOK block; otherwise it is the delayed
        /// status manager entry.
        /// </summary>
        public BlockAddress MeasurementDelayedNotOkSource
        {
            get
            {
                if (CheckChannelOKInStandstill())
                {
                    return _ba_LogicBlockDelayedChNotOk;
                }

                return _ba_StatusManager_DelayedNokValue;
            }
        }

        /// <summary>
        /// The OK result is value 2 of the channel NOK logic block; otherwise it is the status
        /// manager OK entry at index ChannelNo.
        /// </summary>
        public BlockAddress MeasurementOkSource
        {
            get
            {
                if (CheckChannelOKInStandstill())
                {
                    return _ba_LogicBlockChOk;
                }

                return _ba_StatusManager_OkValue;
            }
        }

        /// <summary>
        /// Delayed OK is value 2 of the delayed NOK logic block; otherwise it is the delayed status
        /// manager OK entry.
        /// </summary>
        public BlockAddress MeasurementDelayedOkSource
        {
            get
            {
                if (CheckChannelOKInStandstill())
                {
                    return _ba_LogicBlockDelayedChOk;
                }

                return _ba_StatusManager_DelayedOkValue;
            }
        }

        /// <summary>
        /// No additional OK source is offered.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region IScalarMeasurement
        public string DisplayName
        {
            get
            {
                // Resource string lblSpeedCh formatted with ChannelNo.
                return String.Format(i18nManager.GetResourceDictionary("DixonProfileModule")["lblSpeedCh"] as string, ChannelNo);
            }
        }

        /// <summary>
        /// Looks up the key from MeasurementKey in the module resources. It is also passed to
        /// SetChannelInfo as the measurement name.
        /// </summary>
        public string MeasurementDisplayName
        {
            get 
            { 
                return i18nManager.GetResourceDictionary("DixonProfileModule")[MeasurementKey] as string; 
            }
        }

        /// <summary>
        /// Non-redundant channels use lblSpeed and redundant ones lblSpeedProfileRedundant.
        /// </summary>
        public string MeasurementKey
        {
            get
            {
                if (IsNotRedundant)
                {
                    return "lblSpeed";
                }

                return "lblSpeedProfileRedundant";
            }
        }

        /// <summary>
        /// Example: channel 2 gives "Ch 2".
        /// </summary>
        public string Name
        {
            get { return string.Format("Ch {0}", ChannelNo); }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get
            {
                return _scalarSources;
            }
        }

        /// <summary>
        /// Ignores the group name and resets all defaults.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            ResetPropertyDefaults();
        }

        public bool HasCustomSettings(string groupName)
        {
            // Redundant channel 2 reports no custom settings of its own. Every other channel
            // reports them, for any group name.
            return !IsRedundantChannel2;
        }

        /// <summary>
        /// A channel counts as custom only when a value was ever stored for the group. Redundant
        /// channel 2 then follows as custom whatever the stored flag is.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            // Example: with no stored key, even channel 2 gets false. With the key stored as
            // false, redundant channel 2 gets true while channel 1 gets false.
            return _customSettings.ContainsKey(groupName) && (_customSettings[groupName] || IsRedundantChannel2);
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            // Overwrites any earlier value for the group.
            _customSettings[groupName] = value;
            // An empty name raises change notification for all properties, so every Active and
            // Visible condition is evaluated again.
            RaisePropertyChanged("");
        }
        #endregion

        #region IScalarMeasurementTestValue
        /// <summary>
        /// Read-only interface view of Testvalue_Enabled.
        /// </summary>
        public bool TestValueEnabled
        {
            get { return Testvalue_Enabled; }
        }

        /// <summary>
        /// Read-only interface view of TestvalueToCurrentOut_Enabled.
        /// </summary>
        public bool TestValueToCurrentOutEnabled
        {
            get { return TestvalueToCurrentOut_Enabled; }
        }
        #endregion

        #region IDataSourceScalarMeasurement
        public BlockAddress GetDatasource(int valueId)
        {
            // Returns the address of the first source whose Source.Valueid matches. If none
            // matches, FirstOrDefault yields null and reading .Source throws
            // NullReferenceException.
            return ScalarSources.FirstOrDefault(s => s.Source.Valueid == valueId).Source;
        }
        #endregion

        #region ISpeedCombinedScalarMeasurement
        /// <summary>
        /// All redundant channels report one shared channel value, so they appear as a single
        /// combined measurement.
        /// </summary>
        public ChannelEnum MeasureChannel
        {
            get { return IsRedundant ? (ChannelEnum)100 : _measureChannel; }
        }

        public bool ChannelsActive
        {
            // Same rule as ChannelNotOff: a channel that is off, or redundant channel 2, counts as
            // inactive. InactiveChannels below lists a channel only when ChannelOff is set.
            get { return ChannelNotOff; }
        }

        public IEnumerable<byte> InactiveChannels
        {
            get
            {
                List<byte> lst = new List<byte>();

                // A switched-off channel reports itself as inactive. Otherwise the list is empty.
                if (ChannelOff)
                {
                    lst.Add(ChannelNo);
                }

                return lst;
            }
        }
        #endregion

        #region IDigitalOutSettings
        /// <summary>
        /// Resource key for the digital output name; ParamsList holds its one parameter, ChannelNo.
        /// </summary>
        public string I18NKey
        {
            get { return "lblDout_X_Ch_Y"; }
        }

        /// <summary>
        /// A new list is built on each access.
        /// </summary>
        public IEnumerable<object> ParamsList
        {
            get
            {
                return new List<object>() { ChannelNo };
            }
        }
        #endregion
        #region

        /// <summary>
        /// Passes the feeder's bypass view model through unchanged.
        /// </summary>
        public global::DixonProfileModule.Interfaces.IBypassAffectsCokViewModel BypassAffectsCokVm
        {
            get { return _feeder.BypassAffectsCokViewModel; }
        }
        #endregion
    }
}
