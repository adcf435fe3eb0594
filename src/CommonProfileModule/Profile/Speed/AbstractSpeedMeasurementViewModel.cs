using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonProfileModule.Profile.Speed.Functions;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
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
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WidgetPaths;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;
using static CommonDAVFramework.Helper.StandartConversion;

namespace CommonProfileModule.Profile.Speed
{
    /// <summary>
    /// The I18N module name matches the "CommonProfileModule" dictionary that this class passes to
    /// i18nManager and PropertyHelper. Every lbl and tt key in the attributes and messages below is
    /// therefore looked up in that one resource set.
    /// </summary>
    [I18N("CommonProfileModule")]
    public abstract class AbstractSpeedMeasurementViewModel : BindableBase, IScalarMeasurementTestValue,
        IResetCustomSetting, IDataSourceScalarMeasurement, ISpeedCombinedScalarMeasurement, IDigitalOutNameSettings,
        IBypassCok
    {
        /// <summary>
        /// GetCurrentMethod runs inside this class's static initialiser, so the declaring type is
        /// always AbstractSpeedMeasurementViewModel. Derived classes therefore log under the base
        /// type name. The Debug entry and exit lines elsewhere are guarded by IsDebugEnabled, so
        /// the reflection call and string building are skipped when debug logging is off.
        /// </summary>
        protected static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The constructor resolves this from the ServiceLocator. It supplies the localized strings
        /// for messages, units and display names.
        /// </summary>
        protected Ii18nManager i18nManager;
        /// <summary>
        /// The constructor resolves this from the ServiceLocator. Only SetThresholdsFunctionImpl
        /// uses it, to show modal dialogs when the sensor span cannot be read or is too small.
        /// </summary>
        protected IMsgProvider _msgProvider;

        /// <summary>
        /// This is the optional sensor input the channel reads from. When it is given, the
        /// constructor subscribes to its RangesAndCoChanged event. The sensor-type checks only find
        /// a sensor when the object is a SensorInputViewModel. WriteMetadataToContainer reads its
        /// PointId, Volt2SIFactor and UnitId, so metadata writing needs a feeder.
        /// </summary>
        protected WendyBaseInterface.WendyProfile.ISensorInput _feeder;
        /// <summary>
        /// The value is set once in the constructor. It derives every block address, scalar-source
        /// id, Internalstate index, tag, BasisInfo key and metadata path of this channel.
        /// </summary>
        public byte ChannelNo { get; protected set; }

        /// <summary>
        /// This holds the auto-threshold DelegateCommand added in the constructor. The same object
        /// is handed to the WendyDavConfigGroup when CfgGroup is first built.
        /// </summary>
        protected InnerActionCmd cmd;

        private bool _hasChanges;

        /// <summary>
        /// This regex pattern is handed to WendyDavConfigGroup. It also serves as the key into
        /// _customSettings, so the custom flag is stored and read under this exact string.
        /// </summary>
        protected const string MEASUREMENT_GROUP = "^Measurement$";
        /// <summary>
        /// This regex is the second group pattern handed to WendyDavConfigGroup. It matches the
        /// Group("Measurement_O") name carried by the optional settings.
        /// </summary>
        protected const string MEASUREMENT_GROUP_CUSTOM = "^Measurement_O$";

        /// <summary>
        /// This is the BasisInfo key for the per-channel custom-settings flag. Channel 2 gives
        /// "MeasurementCustom_2". WriteToContainer stores the flag under this key and
        /// ReadFromContainer reads it back with GetValue&lt;bool&gt;.
        /// </summary>
        protected const string MEASUREMENT_CUSTOM = "MeasurementCustom_{0}";

        /// <summary>
        /// This key is public, so other code can address the same BasisInfo entry. It is formatted
        /// with ChannelNo, so channel 1 stores "TestValueToCurrentOut1". ReadFromContainer reads it
        /// with a fallback of false.
        /// </summary>
        public const string TESTVALUETOCURRENTOUT = "TestValueToCurrentOut{0}";

        /// <summary>
        /// This and the three range keys below are formatted with ChannelNo. For example, channel 1
        /// writes "MinRangeSpeed1". WriteToContainer skips all four for the hidden redundant
        /// channel 2.
        /// </summary>
        protected const string MINRANGE_SPEED = "MinRangeSpeed{0}";

        protected const string MAXRANGE_SPEED = "MaxRangeSpeed{0}";

        protected const string MINRANGE_ACC = "MinRangeAcc{0}";

        protected const string MAXRANGE_ACC = "MaxRangeAcc{0}";

        /// <summary>
        /// This marks the logic blocks allocated for this channel, so ReadFromContainer can find
        /// them again with GetAllocBlocks. InitBlockAddresses sets it, and WriteToContainer assigns
        /// the same values again before the monitoring block.
        /// </summary>
        protected ushort tag;

        /// <summary>
        /// This is the SystemStatus block address. Every status-bit data source built in
        /// WriteToContainer and WriteMetadataToContainer reads its _SystemStatus or _LogicStatus
        /// fields from here.
        /// </summary>
        protected BlockAddress _ba_SystemState;

        /// <summary>
        /// The address is independent of ChannelNo, so all channels share one status manager block.
        /// Each channel only edits its own Internalstate entries.
        /// </summary>
        protected BlockAddress _ba_StatusManager;

        /// <summary>
        /// WriteToContainer assigns this: a data source on _SystemStatus masked with the channel
        /// not-ok mask. MeasurementNotOkBlockDataSource returns it when the logic-block path is not
        /// active.
        /// </summary>
        protected BlockDataSource _statusManager_NokValue_BlockDataSource;
        /// <summary>
        /// This is only assigned inside the logic-block branch of WriteToContainer. It reads bit 15
        /// of the not-ok logic block's _LogicStatus entry.
        /// </summary>
        protected BlockDataSource _LogicBlock_NokValue_BlockDataSource;

        /// <summary>
        /// InitBlockAddresses fills the status manager addresses in this group. The logic-block
        /// addresses stay null until WriteToContainer or ReadFromContainer takes the
        /// Hall-with-load-resistor path.
        /// </summary>
        protected BlockAddress _ba_StatusManager_OkValue;
        protected BlockAddress _ba_StatusManager_NokValue;
        protected BlockAddress _ba_StatusManager_SensError;
        protected BlockAddress _ba_LogicBlockSensError;
        protected BlockAddress _ba_LogicBlockChNotOk;
        protected BlockAddress _ba_LogicBlockChOk;

        /// <summary>
        /// These are the delayed counterparts of the six addresses above. They are filled the same
        /// way, with IDX_STATUS_DELAYED_CH_OFFSET or the delayed sensor-error index.
        /// </summary>
        protected BlockAddress _ba_StatusManager_DelayedOkValue;
        protected BlockAddress _ba_StatusManager_DelayedNokValue;
        protected BlockAddress _ba_StatusManager_DelayedSensError;
        protected BlockAddress _ba_LogicBlockDelayedSensError;
        protected BlockAddress _ba_LogicBlockDelayedChNotOk;
        protected BlockAddress _ba_LogicBlockDelayedChOk;

        /// <summary>
        /// These per-channel value addresses are built in InitBlockAddresses. _ba_speed, _ba_acc,
        /// _ba_standstill and _ba_gapwarning become the Source of the scalar sources.
        /// _ba_standstill is also an input of both sensor-error logic blocks.
        /// </summary>
        protected BlockAddress _ba_MeasureSpeed;
        protected BlockAddress _ba_speed;
        protected BlockAddress _ba_acc;
        protected BlockAddress _ba_standstill;
        protected BlockAddress _ba_rotdir;
        protected BlockAddress _ba_gapwarning;
        protected BlockAddress _ba_TestManager;

        /// <summary>
        /// The constructor calls InitChangeDetector after all defaults are set. ReadFromContainer
        /// calls ResetChangeDetector as its last step, so freshly loaded values form the new
        /// baseline.
        /// </summary>
        protected abstract void InitChangeDetector();
        public abstract void ResetChangeDetector();

        /// <summary>
        /// speed and acc are the raw sources whose ranges UpdateRanges maintains. The
        /// *_with_test_value wrappers built around them are the objects registered in ScalarSources
        /// and written to the test-value manager.
        /// </summary>
        protected ExtendedNumericScalarSource speed;
        protected ExtendedNumericTestScalarSource speed_with_test_value;
        protected WendyProfileModule.Interfaces.NumericScalarSource acc;
        protected NumericTestValueScalarSource acc_with_test_value;
        protected WendyProfileModule.Interfaces.BinaryScalarSource standstill;
        protected WendyProfileModule.Interfaces.BinaryScalarSource gapwarning;

        /// <summary>
        /// Setting this replaces only the field. The list built by InitScalarSources keeps the
        /// object that was added there.
        /// </summary>
        public WendyProfileModule.Interfaces.BinaryScalarSource Gapwarning
        {
            get => gapwarning;
            set => gapwarning = value;
        }


        /// <summary>
        /// WriteToContainer calls this after the BasisInfo values and before the status manager, so
        /// a derived class writes its speed block at that point.
        /// </summary>
        protected abstract void WriteMeasureSpeedToContainer(AtgContainer configContainer);
        /// <summary>
        /// WriteMetadataToContainer calls this with the FFT widget path. That path is empty for
        /// channel numbers outside 1 to 4.
        /// </summary>
        protected abstract void AddTimeDataWidgets(BsonDocument bson, string timeDataPath);
        /// <summary>
        /// ReadFromContainer calls this right after InitMinMaxRanges and before the status manager
        /// and logic blocks are examined.
        /// </summary>
        protected abstract void ReadMeasureSpeedFromContainer(AtgContainer configContainer);
        /// <summary>
        /// ReadFromContainer calls this first after the custom flag, so a derived class can load
        /// the range values before everything else.
        /// </summary>
        protected abstract void InitMinMaxRanges(AtgContainer configContainer);

        /// <summary>
        /// This is the owning profile. The threshold command reads its EditorDeviceContext, and
        /// WriteMetadataToContainer searches its ConfigGroups for the basic monitor view model.
        /// </summary>
        protected AbstractConfigProfile parent;

        /// <summary>
        /// The default true means non-redundant. Flipping it changes IsRedundant,
        /// IsRedundantChannel1 and 2, MeasureChannel, MeasurementKey, the test bypass on write and
        /// most Active and Visible expressions.
        /// </summary>
        private bool _IsNotRedundant = true;

        /// <summary>
        /// The setter is protected and raises PropertyChanged, so only this class or derived
        /// classes, such as a change detector, can mark the channel as modified.
        /// </summary>
        public bool HasChanges
        {
            get => this._hasChanges;
            protected set
            {
                this._hasChanges = value;
                this.RaisePropertyChanged(nameof(HasChanges));
            }
        }

        /// <summary>
        /// This is the root of every GUI element this channel writes in WriteMetadataToContainer
        /// and AddWidget. For example, channel 3 gives "GUI.Channels.3.Widgets.COK".
        /// </summary>
        public string MetaDataGuiPath
        {
            // Channels outside 1 to 4 fall back to the channel 1 path, so their metadata would
            // overwrite channel 1.
            get => ChannelNo switch
            {
                1 => "GUI.Channels.1",
                2 => "GUI.Channels.2",
                3 => "GUI.Channels.3",
                4 => "GUI.Channels.4",
                _ => "GUI.Channels.1"
            };
        }

        /// <summary>
        /// This is the root of the Data section entries. Channel 2 writes "Data.Channel2.Speed.DS".
        /// The ChannelOK path passed to SetChannelInfo is built separately from ChannelNo, without
        /// this fallback.
        /// </summary>
        public string MetaDataDataPath
        {
            get => ChannelNo switch
            {
                1 => "Data.Channel1",
                2 => "Data.Channel2",
                3 => "Data.Channel3",
                4 => "Data.Channel4",
                _ => "Data.Channel1"
            };
        }


        ICommand _setThresholdsFunction;
        /// <summary>
        /// The setter raises PropertyChanged, so a view bound to this property sees a replacement
        /// command.
        /// </summary>
        public ICommand SetThresholdsFunction
        {
            get => _setThresholdsFunction;
            set
            {
                _setThresholdsFunction = value;
                RaisePropertyChanged(nameof(SetThresholdsFunction));
            }
        }

        /// <summary>
        /// The auto-threshold action behind cmd reads the measured sensor minimum and maximum from
        /// the device status tree and places both trigger thresholds inside that span. Without an
        /// editor device context it does nothing. The command's CanExecute further limits it to
        /// static input mode, an online device and non-Hall sensors.
        /// </summary>
        void SetThresholdsFunctionImpl()
        {
            if (parent.EditorDeviceContext != null)
            {
                GenericUIModule.ViewModels.StatusNodeElement statusRoot = (GenericUIModule.ViewModels.StatusNodeElement)((WendyBaseDevice)parent.EditorDeviceContext).StatusRoot;

                // The keys are built from ChannelNo, for example "Helper.Speed.SensMin.2". The
                // as-cast yields null when the element exists but is not a
                // NumericStatusValueElement, which leads to the same error dialog as a missing
                // element.
                GenericUIModule.ViewModels.NumericStatusValueElement sensMin = statusRoot["Helper.Speed.SensMin." + ChannelNo.ToString()] as GenericUIModule.ViewModels.NumericStatusValueElement;
                GenericUIModule.ViewModels.NumericStatusValueElement sensMax = statusRoot["Helper.Speed.SensMax." + ChannelNo.ToString()] as GenericUIModule.ViewModels.NumericStatusValueElement;

                // Both helper status elements must exist under this channel number. If either is
                // missing, nothing is changed.
                if (sensMin == null || sensMax == null)
                {
                    // The first string is the dialog caption and the second the message, which is
                    // also logged at Error level before the modal dialog.
                    string errTxt = i18nManager.GetResourceDictionary("CommonProfileModule")["lblErrorSensVoltage"] as string;
                    string dlgTxt = i18nManager.GetResourceDictionary("CommonProfileModule")["lblErrorGettingSensVoltage"] as string;
                    Log.Error(dlgTxt);
                    _msgProvider.ShowModalMsg(errTxt, dlgTxt, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
                    return;
                }

                // The span is max minus min. If the device reports max below min, delta is
                // negative and the else branch shows the too-small message.
                double min = sensMin.Value;
                double delta = sensMax.Value - min;

                // The status values are scaled by 1000 (see the 1E-3 scales), so a delta of 2000
                // is a 2 V span. A narrower or equal span leaves both thresholds unchanged and
                // only shows a message.
                if (delta > 2000)
                {
                    // The thresholds sit at 5/8 and 3/8 of the measured sensor span. Example:
                    // SensMin 2000, SensMax 10000 gives delta 8000 and step 1000, so Up = 7000 /
                    // 1000 = 7 V and Lo = 5000 / 1000 = 5 V.
                    double step = delta / 8;
                    // The float cast applies to min + 5 * step before the division, so the result
                    // carries float precision when it is widened back to double by the property
                    // setter.
                    Up_Tr_Thr_Limit = (float)(min + 5 * step) / 1000f;
                    Lo_Tr_Thr_Limit = (float)(min + 3 * step) / 1000f;
                }
                else
                {
                    // The too-small span is logged at Info level, and the dialog is shown without
                    // the error level that the missing-element case uses.
                    string title = i18nManager.GetResourceDictionary("CommonProfileModule")["lblAutoThresholdCaption"] as string;
                    string dlgTxt = i18nManager.GetResourceDictionary("CommonProfileModule")["lblAutoThresholdDiffToSmall"] as string;
                    Log.Info(dlgTxt);
                    _msgProvider.ShowModalMsg(title, dlgTxt, ButtonSetEnum.Ok);
                }
            }
        }


        WendyDavConfigGroup _cfgGroup;
        /// <summary>
        /// The group is built lazily on first access. DisplayNameStringId_Key and MeasureChannel
        /// are evaluated at that moment, so a later change of IsNotRedundant does not change the
        /// channel the group was created with.
        /// </summary>
        protected WendyDavConfigGroup CfgGroup
        {
            get
            {
                if (_cfgGroup == null)
                {
                    _cfgGroup = new WendyDavConfigGroup(this, MEASUREMENT_GROUP, MEASUREMENT_GROUP_CUSTOM, "CommonProfileModule", DisplayNameStringId_Key, OverviewColumn.Processing, MeasureChannel, GroupType.Measuring, cmd);
                }

                return _cfgGroup;
            }
        }

        /// <summary>
        /// This returns a one-element list with CfgGroup. ConfigGroups caches the result, so this
        /// runs once per instance through that getter.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup> { CfgGroup };
        }


        /// <summary>
        /// Only channels 1 and 2 have numbered labels.
        /// </summary>
        public string DisplayNameStringId_Key => ChannelNo switch
        {
            1 => "lblMeasurement1",
            2 => "lblMeasurement2",
            _ => "lblMeasurement",
        };

        IEnumerable<ProfileConfigGroup> _configGroups;
        /// <summary>
        /// The list is cached on first read. Later reads return the same enumerable, which also
        /// forces CfgGroup to be built.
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

        // Device-Setting
        private byte _ChannelOff; // 0 = active, 1 = inactive
        /// <summary>
        /// Inputmode, Measuremode, Numberofteeth, Maximumspeed, Symmetry, Glitchsuppression and
        /// ChannelOff get their starting values only from these initialisers. Neither InitSettings
        /// nor ResetPropertyDefaults sets them.
        /// </summary>
        private InputModeSelect _InputMode = InputModeSelect.DYNAMIC;
        private MeasureModeSelect _MeasureMode = MeasureModeSelect.ONCE_PER_ROTATION;
        private InputEdgeSelect _InputEdge = InputEdgeSelect.POSITIVE_EDGE;
        private ushort _NumberOfTeeth = 60;
        private ushort _Averaging = 1; // 0 = off, 1 = on
        private int _MaximumSpeed = 20000; // unit = rpm
        private short _Symmetry = 50; // unit = percentage
        /// <summary>
        /// The two threshold initialisers equal the non-Hall defaults. InitSettings overwrites them
        /// through _feeder_RangesAndCoChanged, so a Hall sensor starts with its own pair.
        /// </summary>
        private double _Up_Tr_Thr_Limit = -13; // unit = V
        private double _Lo_Tr_Thr_Limit = -15; // unit = V
        private byte _OffsTracking; // 0 = off, 1 = on
        private double _Gap_Thr_Limit = -1.8; // unit = V
        private double _AccDampingTime = 0.1; // unit = s
        private ushort _StandStillTime = 10; // unit = s
        private double _TransmissionRatio = 1;
        private WorkmodeSelect _PrefRotDirection; // 0 = Seitenrichtig, 1 = invertiert
        private ResetRotationLevelSelect _ResRotDirection; // 0 = low, 1 = high
        /// <summary>
        /// The byte 1 makes Pulseoutactiv read true. InitSettings and ResetPropertyDefaults also
        /// set it to true.
        /// </summary>
        private byte _PulseOutActiv = 1; // 0 = off, 1 = on (true)
        private bool _activateAdvancedSynchronization = true;
        private ImpulseOutputSelect _PulseOutFunction; // 0 = n x per rpm, 1 = 1 x per rpm
        private WorkmodeSelect _PulseOutInvers; // 0 = NotInvers, 1 = isnvers
        /// <summary>
        /// With glitch suppression on, the Symmetry and Maximumspeed fields become editable through
        /// SymmetryActive and MaximumSpeedActive.
        /// </summary>
        private byte _GlitchSuppression = 1; //Glitch suppression (Bypass_F(1))Only for digital glitch input filter Bypass disables the glitch filter off on
        /// <summary>
        /// These four defaults match InitSettings. The acceleration pair also matches the
        /// provisional range in InitScalarSources, while the speed source starts with RangeMax
        /// float.MaxValue until UpdateRanges runs.
        /// </summary>
        private double _MinRangeSpeed = 0; // unit = rpm
        private double _MaxRangeSpeed = 20000; // unit = rpm
        private double _MinRangeAcc = -10000; // unit = rpm/s
        private double _MaxRangeAcc = 10000; // unit = rpm/s
        private bool _testValue_Enabled; // false = off, true = on
        /// <summary>
        /// This field is protected, and ReadFromContainer assigns it directly, so loading a test
        /// target raises no PropertyChanged for Testvaluesourceselect.
        /// </summary>
        protected TestvalueSourceSelect _testValueSourceSelect;
        /// <summary>
        /// The value is in rpm for a speed target and rpm/s for an acceleration target.
        /// WriteToContainer scales it by 1000 into an int.
        /// </summary>
        private double _testValue; // unit = speed is rpm (abstract)
        private int _timeout; // unit = second
        private bool _testValueToCurrentOut_Enabled;

        /// <summary>
        /// This handles the feeder event and also seeds the defaults in InitSettings. The sensor
        /// type is evaluated at call time, so the values follow whatever sensor the feeder has
        /// selected when it runs. Each assignment goes through a setter and raises PropertyChanged.
        /// </summary>
        private void _feeder_RangesAndCoChanged()
        {
            Lo_Tr_Thr_Limit = GetDefaultLowerTriggerThrehold();
            Up_Tr_Thr_Limit = GetDefaultUpperTriggerThrehold();
            Gap_Thr_Limit = GetDefaultGapThreshold();
        }


        /// <summary>
        /// Defaults, threshold limits, not-ok masks, metadata flags and the command's CanExecute
        /// all call this. Each call re-reads the feeder's SelectedSensor, so the result changes as
        /// soon as another sensor is picked.
        /// </summary>
        protected bool isHallSensor()
        {
            SensorComponent sc = GetSensorComponent();
            // Without a SensorInputViewModel feeder there is no sensor, and all Hall-specific
            // branches are skipped.
            return sc != null && sc is HallSensor;
        }

        /// <summary>
        /// This returns null for a missing feeder and for any ISensorInput that is not a
        /// SensorInputViewModel. Callers treat null as "not a Hall sensor".
        /// </summary>
        protected SensorComponent GetSensorComponent()
        {
            if (_feeder is SensorInputViewModel)
            {
                return ((SensorInputViewModel)_feeder).SelectedSensor;
            }

            return null;
        }

        /// <summary>
        /// The method is virtual and decides the logic-block path in WriteToContainer,
        /// ReadFromContainer, WriteMetadataToContainer and the MeasurementXxx properties. It reads
        /// live sensor state, so reading a container with a different sensor selection than when it
        /// was written changes which blocks are expected.
        /// </summary>
        protected virtual bool CheckChannelOKInStandstill()
        {
            if (isHallSensor())
            {
                SensorInputViewModel siViewModel = _feeder as SensorInputViewModel;
                // The load resistor is checked only after isHallSensor has established that
                // _feeder is a SensorInputViewModel.
                return siViewModel.SelectedLoadResistor != null && siViewModel.SelectedLoadResistor.IsLoadResistorOn;
            }

            return false;
        }

        /// <summary>
        /// In the Hall case the default of 25 sits on the upper bound returned by
        /// GetMaxGapThrLimit. In the other case -1.8 sits inside the validator range.
        /// </summary>
        protected virtual double GetDefaultGapThreshold()
        {
            if (isHallSensor())
            {
                return 25;
            }

            return -1.8;
        }

        /// <summary>
        /// The Hall pair 11.5 and 15.5 lies inside the 0 to 25 V MinThrLimit and MaxThrLimit range,
        /// and the non-Hall pair -15 and -13 lies inside -25 to 0 V. In both cases the upper value
        /// exceeds the lower, so CheckInputRangeSetting passes.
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
        /// This must stay above GetDefaultLowerTriggerThrehold for the same sensor type, or the
        /// seeded defaults would fail CheckInputRangeSetting in static input mode.
        /// </summary>
        protected virtual double GetDefaultUpperTriggerThrehold()
        {
            if (isHallSensor())
            {
                return 15.5;
            }

            return -13;
        }

        public AbstractSpeedMeasurementViewModel(byte channelNo, AbstractConfigProfile parent, ISensorInput feeder = null)
        {
            // Both services must be registered with the ServiceLocator before any channel is
            // constructed.
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();

            cmd = new InnerActionCmd();

            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name + $"(channelNo: {channelNo})");
            }

            // parent is stored before the command is created, because the CanExecute lambda reads
            // this.parent each time it is evaluated.
            this.parent = parent;
            ChannelNo = channelNo;
            _feeder = feeder;
            // This cast assumes channel numbers map directly onto ChannelEnum values.
            _measureChannel = (ChannelEnum)channelNo;

            if (_feeder != null)
            {
                // Each change of feeder ranges or co overwrites both trigger thresholds and the
                // gap threshold with sensor-dependent defaults, discarding any user values.
                _feeder.RangesAndCoChanged += _feeder_RangesAndCoChanged;
            }


            // The auto-threshold command is only enabled in static input mode, with the device
            // online and permitted, and for non-Hall sensors. This command must be registered
            // before CfgGroup is first built, because the group receives cmd.
            cmd.AddCmd(new DelegateCommand(SetThresholdsFunctionImpl, () => Inputmode == InputModeSelect.STATIC && this.parent.EditorDeviceContext != null && ((IDevice)this.parent.EditorDeviceContext).OnlineState == OnlineStateEnum.Online && !isHallSensor()));

            // Order matters: the scalar sources take _ba_* addresses from InitBlockAddresses.
            // InitSettings runs the feeder defaults, which need _feeder, and the change detector
            // is initialised last so the defaults count as the baseline.
            InitBlockAddresses();
            InitScalarSources();
            InitSettings();
            InitChangeDetector();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// All addresses are computed from ChannelNo alone and need no container, so this can run
        /// in the constructor.
        /// </summary>
        void InitBlockAddresses()
        {
            // The bytes of _SystemStatus and _LogicStatus read through this one address feed every
            // status flag, channel-ok source and not-ok source this class publishes.
            _ba_SystemState = new BlockAddress(25, 1, (short)0);

            // StatusManager Instance 1
            _ba_StatusManager = new BlockAddress(4, 1, (short)0);
            // The not-ok and ok values of the same channel are 16 value ids apart. Sensor-error
            // ids are counted from a zero-based channel.
            _ba_StatusManager_NokValue = new BlockAddress(4, 1, (short)(ChannelNo + 16));
            // Internalstate entry n, counted from zero, is read back at value id n + 1 for ok and
            // n + 17 for not-ok. Channel 1 writes entry 0 and reads ids 1 and 17, and the
            // sensor-error entry IDX_STATUS_SENS_ERROR + ChannelNo - 2 follows the same rule.
            _ba_StatusManager_OkValue = new BlockAddress(4, 1, (short)(ChannelNo + 0));
            // For example, channel 1 gives the delayed not-ok id 17 + IDX_STATUS_DELAYED_CH_OFFSET
            // and the delayed ok id 1 + IDX_STATUS_DELAYED_CH_OFFSET, matching the Internalstate
            // entry written at ChannelNo + offset - 1.
            _ba_StatusManager_DelayedNokValue = new BlockAddress(4, 1, (short)(ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET + 16));
            _ba_StatusManager_DelayedOkValue = new BlockAddress(4, 1, (short)(ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET));
            // Example: channel 2 gives IDX_STATUS_SENS_ERROR + 17.
            _ba_StatusManager_SensError = new BlockAddress(4, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_SENS_ERROR + (ChannelNo - 1 + 16)));
            _ba_StatusManager_DelayedSensError = new BlockAddress(4, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_SENS_DELAYED_ERROR + (ChannelNo - 1 + 16)));

            // These value ids address the channel's own block with ChannelNo as the second
            // argument. The same id on another channel therefore points to a different block.
            _ba_MeasureSpeed = new BlockAddress(3, ChannelNo, 0);
            _ba_speed = new BlockAddress(3, ChannelNo, 1);
            _ba_acc = new BlockAddress(3, ChannelNo, 4);
            _ba_standstill = new BlockAddress(3, ChannelNo, 10);
            _ba_rotdir = new BlockAddress(3, ChannelNo, 11);
            _ba_gapwarning = new BlockAddress(3, ChannelNo, 12);

            // Both test-value wrappers write into and read from this single block, which also
            // becomes the data source of the monitoring block.
            _ba_TestManager = new BlockAddress(11, ChannelNo, (short)0); // 6 byte Block

            switch(ChannelNo)
            {
                // Only channels 1 and 2 get a tag. Other channels keep 0 and would share logic
                // blocks found by that tag.
                case 1: tag = 97; break;
                case 2: tag = 98; break;
            }


        }

        /// <summary>
        /// Every ValueSource reads the StatusDataSpeedExt block at (32, ChannelNo, 0).
        /// WriteMetadataToContainer uses the same address as ba_SpeedMeasurementState.
        /// </summary>
        void InitScalarSources()
        {
            // Ids run four per channel: channel 3 gets speed 9, acceleration 10, standstill 11 and
            // gap warning 12.
            speed = new ExtendedNumericScalarSource("Speed", "CommonProfileModule", "lblSpeed")
            {
                Id = (ushort)(((ChannelNo - 1) * 4) + 1),
                Source = _ba_speed,
                RangeMin = 0, RangeMax = float.MaxValue,
                UnitId = "unit_rotations_per_minute",
                Scale = 1E-3,
            };

            // The ranges set here are provisional. UpdateRanges overwrites them from the range
            // properties on every write and on every range change.
            speed.ExtraFunctions.Add(new FunctionLessThanNoZero());
            // The raw int is multiplied by Scale 1E-3, so a raw 12500 displays as 12.5 rpm.
            speed.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(new BlockAddress(32, ChannelNo, 0), blk => blk._Speed);

            acc = new WendyProfileModule.Interfaces.NumericScalarSource("Acceleration", "CommonProfileModule", "lblAcceleration")
            {
                Id = (ushort)(((ChannelNo - 1) * 4) + 2),
                Source = _ba_acc,
                RangeMin = -10000, RangeMax = 10000,
                UnitId = "unit_rotations_per_minute_per_second",
                Scale = 1E-3
            };

            // Acceleration comes from the same status block as speed, with the same 1E-3 scale
            // applied to the raw int.
            acc.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(new BlockAddress(32, ChannelNo, 0), blk => blk._Acceleration);

            standstill = new WendyProfileModule.Interfaces.BinaryScalarSource("Standstill", "CommonProfileModule", "lblStandstill")
            {
                Id = (ushort)(((ChannelNo - 1) * 4) + 3),
                Source = _ba_standstill,
            };

            // ushort.MaxValue >> 15 is 1, so the value is one byte wide and tested against bit
            // mask 1.
            standstill.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(new BlockAddress(32, ChannelNo, 0), blk => blk._Standstill, ushort.MaxValue >> 15, 1);

            gapwarning = new WendyProfileModule.Interfaces.BinaryScalarSource("GapWarning", "CommonProfileModule", "lblGapWarning")
            {
                Id = (ushort)(((ChannelNo - 1) * 4) + 4),
                Source = _ba_gapwarning,
            };

            gapwarning.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(new BlockAddress(32, ChannelNo, 0), blk => blk._GapWarning, ushort.MaxValue >> 15, 1);



            // The wrappers are built after speed and acc are configured. Their TestValue, Timeout
            // and EnableTestValueBypass are set on each write and read.
            speed_with_test_value = new ExtendedNumericTestScalarSource(speed, "Speed");
            acc_with_test_value = new NumericTestValueScalarSource(acc, "Acceleration");


            switch (ChannelNo)
            {
                case 1:
                    speed.Id = 1;
                    acc.Id = 2;
                    standstill.Id = 3;
                    gapwarning.Id = 4;
                    break;
                case 2:
                    speed.Id = 5;
                    acc.Id = 6;
                    standstill.Id = 7;
                    gapwarning.Id = 8;
                    break;
            };



            // ScalarSources always holds exactly these four entries in this order. GetDatasource
            // searches them by the value id of their Source.
            _scalarSources.Add(speed_with_test_value);
            _scalarSources.Add(acc_with_test_value);
            _scalarSources.Add(standstill);
            _scalarSources.Add(gapwarning);

        }

        /// <summary>
        /// This copies the four range properties into the raw sources. It is called from the
        /// setters of Maximumspeed, MaxRangeSpeed, MinRangeAcc and MaxRangeAcc, and by
        /// WriteToContainer and ReadFromContainer. It dereferences speed and acc, so it cannot run
        /// before InitScalarSources.
        /// </summary>
        protected void UpdateRanges()
        {
            speed.RangeMax = MaxRangeSpeed;
            speed.RangeMin = MinRangeSpeed;

            acc.RangeMax = MaxRangeAcc;
            acc.RangeMin = MinRangeAcc;

            // Clearing TestSource on each call drops any link set on the raw sources whenever a
            // range changes.
            speed.TestSource = null;
            acc.TestSource = null;
        }

        //Write
        public void WriteToContainer(AtgContainer configContainer)
        {
            // The steps run in a fixed order: sync the ranges, write the BasisInfo flag and
            // ranges, write the derived speed block and the status manager entries, add the Hall
            // logic blocks, then the test-value manager, a monitoring block and the current-out
            // flag. Metadata is written last unless the channel is off. Later steps reuse
            // addresses assigned earlier in the same call.
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name + $"(configContainer.Index: {configContainer.Index}, channelNo: {ChannelNo})");
            }

            // This also clears both TestSource links before the test blocks are written.
            UpdateRanges();

            //BasisInfo Custom
            var bii = configContainer.GetBlock<BasisInfo>((byte)10, 1);
            // The stored flag is GetCustomSettings, which reads false when the group was never
            // set. ReadFromContainer feeds it back into SetCustomSettings.
            bii.SetValue(string.Format(MEASUREMENT_CUSTOM, ChannelNo), GetCustomSettings(MEASUREMENT_GROUP)); 

            // This reduces to "not redundant channel 2". The hidden redundant channel 2 keeps
            // whatever ranges BasisInfo already holds.
            if (IsNotRedundant || (!IsNotRedundant && !IsRedundantChannel2)) //Redundant Channel 2 isn't visible
            {
                bii.SetValue(string.Format(MINRANGE_SPEED, ChannelNo), MinRangeSpeed);
                bii.SetValue(string.Format(MAXRANGE_SPEED, ChannelNo), MaxRangeSpeed);
                bii.SetValue(string.Format(MINRANGE_ACC, ChannelNo), MinRangeAcc);
                bii.SetValue(string.Format(MAXRANGE_ACC, ChannelNo), MaxRangeAcc);
            }
            // The derived class writes its speed block here, after the BasisInfo values and before
            // the status manager and logic blocks.
            WriteMeasureSpeedToContainer(configContainer);

            //Status Manager
            StatusManager common = configContainer.GetBlock<StatusManager>(_ba_StatusManager);
            // Each channel writes the same two temperature values, so the order in which channels
            // are written does not change them.
            common.Temperaturealarm = 70; // Default 70
            common.Temperatureshutdown = 85; // Default 85

            // The expectation value is 0, so any masked status bit that is set marks the channel
            // as not ok.
            common.Internalstate[ChannelNo - 1].Expectationvalue = 0x00000000;

            // internalstate[n] is an array of 32 Bits representing the part of systemprofile stating if channel me is ok or not
            // 15					            0	Channelbit[n]
            //[0000]						[0000]	SW_ERR        				
            //[0000]			                [0000] 	HW_ERR        				
            //[0000]       			[0000 	temp_alarm    'not needed'				
            //[0000]				    [0000] 	temp_shutdown 'not needed'			
            //[0000]	                [0000] 	sensor_nok    				SENS
            //[0000]		        [0000] 	signal_ac_nok				AC
            //[0000]     		[0000] 	test_value_active           'not needed'				
            //[0000]	        [0000] 	status_not_operational 				
            //[0001]		[0000] 	move        				SPEED				
            //[0010]	[0000] 	ow        				OVERFLOW				
            //[0011][0000] 	32767_err    				
            //[0100][0000] 	measurement_oflow				
            //[0101][0000] 	measurement_uflow				
            //[011 0][0000] 	low_supply 'not needed'				
            //[0111][0000] 	drivererror 'not needed'

            common.Internalstate[ChannelNo - 1].Internalstatusmask = (int)GetChannelNOkMask(ChannelNo);
            // The not-ok mask is computed from the current BypassAffectsCok and sensor type. This
            // source is kept for MeasurementNotOkBlockDataSource and is replaced on every write.
            _statusManager_NokValue_BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, s => s._SystemStatus, 4, GetChannelNOkMask(ChannelNo));

            // The delayed entries sit IDX_STATUS_DELAYED_CH_OFFSET slots after the undelayed entry
            // for the same channel.
            common.Internalstate[ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET - 1].Expectationvalue = 0x00000000;
            // For example, channel 2 uses entry 1 + IDX_STATUS_DELAYED_CH_OFFSET, with the delayed
            // signal and sensor bits from GetChannelDelayedNOkMask.
            common.Internalstate[ChannelNo + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET - 1].Internalstatusmask = (int)GetChannelDelayedNOkMask(ChannelNo);

            if (CheckChannelOKInStandstill())
            {
                // internalstate[n] is an array of 32 Bits representing the part of systemprofile stating if channel me is ok or not
                // 0					        15	Channelbit[n]
                //[SW_ERR	    0000]			[0000]	SW_ERR        				XB
                //[HW_ERR	    0000]        		[0000] 	HW_ERR        				XB
                //[temp_alarm   0000]        	[0000 	temp_alarm    'not needed'				
                //[temp_shutdown0000]	        [0000] 	temp_shutdown 'not needed'			XB
                //[sensor_nok_delayedv[0000]	[0000] 	sensor_nok_delayed			
                //[AC_nok_delayed 0000]	    [0000] 	signal_ac_nok_delayed			
                //[test_value 0000] 			[0000] 	test_value_active    'not needed'				
                //[opstate    0000] 			[0000] 	status_not_operational				XB
                //[move       0000] 			[0001] 	move_rotdir_overflow        					
                //[ow         0000] 			[0010] 					
                //[32767_err  0000] 			[0011] 					
                //[oflow      0000] 			[0100] 					
                //[uflow      0000] 			[0101] 					
                //[low_supply 0000] 			[0110] 	low_supply 'not needed'				
                //[drivererror0000] 			[0111] 	drivererror 'not needed'

                //Logicblock if sens nok
                common.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_SENS_ERROR - 1 + (ChannelNo - 1)].Expectationvalue = 0x00000000;
                // The sensor-error entry for channel 1 is IDX_STATUS_SENS_ERROR - 1. Its mask
                // holds only the sensor bits from GetSensErrorMask, so the logic block below sees
                // sensor errors separately from the other not-ok causes.
                common.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_SENS_ERROR - 1 + (ChannelNo - 1)].Internalstatusmask = (int)GetSensErrorMask(ChannelNo);

                // Two logic blocks are allocated here and two more further down, all with the same
                // tag. ReadFromContainer finds them by tag and expects exactly four, in the order
                // sensor error, channel not-ok, delayed sensor error, delayed channel not-ok.
                var logicBlk = configContainer.AllocBlocks<LogicBlock>(13, 2, x => { x.Tag = tag; });

                LogicBlock logicBlkSensError = logicBlk[0];
                // Only the first value of the OR block is used. It becomes the second input of the
                // channel not-ok AND block.
                _ba_LogicBlockSensError = logicBlkSensError.Address.GetValueAddr(1);
                // Sensor error OR standstill is fed into the channel not-ok AND below. This must
                // be written before logicBlkChNotOk references its value address.
                logicBlkSensError.Nofusedinputs = 2; // OR of 2 value
                logicBlkSensError.Type = 0; // OR
                logicBlkSensError.Inversionmask = 0x00000000; // no invert
                logicBlkSensError.Input[0] = _ba_StatusManager_SensError;
                logicBlkSensError.Input[1] = _ba_standstill;

                //Logicblock if chOk or chNotOk
                LogicBlock logicBlkChNotOk = logicBlk[1];

                // The AND block has two outputs: value 1 is published as the not-ok source and
                // value 2 as the ok source through MeasurementNotOkSource and MeasurementOkSource.
                _ba_LogicBlockChNotOk = logicBlkChNotOk.Address.GetValueAddr(1);
                _ba_LogicBlockChOk = logicBlkChNotOk.Address.GetValueAddr(2);
                logicBlkChNotOk.Nofusedinputs = 2;
                logicBlkChNotOk.Type = 1; // 1 AND; 2 OR
                logicBlkChNotOk.Inversionmask = 0x00000000; // no invert
                logicBlkChNotOk.Input[0] = _ba_StatusManager_NokValue;
                // The not-ok output is the AND of the status manager not-ok bit and the
                // sensor-error OR. A standstill therefore suppresses it only through that OR
                // input.
                logicBlkChNotOk.Input[1] = _ba_LogicBlockSensError;


                //Delayed measurement NOk signals, Logic blocks and blockaddresses.
                common.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_SENS_DELAYED_ERROR - 1 + (ChannelNo - 1)].Expectationvalue = 0x00000000;
                // The delayed sensor-error entry is indexed like the undelayed one, counted from
                // IDX_STATUS_SENS_DELAYED_ERROR.
                common.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_SENS_DELAYED_ERROR - 1 + (ChannelNo - 1)].Internalstatusmask = (int)GetSensErrorDelayedMask(ChannelNo);

                //Logicblock if sens nok
                _LogicBlock_NokValue_BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_SystemState, s => s._LogicStatus[logicBlkChNotOk.Index-1], 2, 0x00008000); //Internal status code of LogicBlock that indicates the MeasurementNotOk State
                // The second pair must be allocated after the first pair so that read-back indices
                // 2 and 3 match the delayed blocks.
                LogicBlock[] logicBlkDelayed = configContainer.AllocBlocks<LogicBlock>(13, 2, x => { x.Tag = tag; });

                // The delayed blocks copy the undelayed pair's wiring, with only the status
                // manager inputs swapped for their delayed addresses.
                LogicBlock logicBlkDelayedSensError = logicBlkDelayed[0];
                _ba_LogicBlockDelayedSensError = logicBlkDelayedSensError.Address.GetValueAddr(1);
                logicBlkDelayedSensError.Nofusedinputs = 2; // OR of 2 value
                logicBlkDelayedSensError.Type = 0; // OR
                logicBlkDelayedSensError.Inversionmask = 0x00000000; // no invert
                logicBlkDelayedSensError.Input[0] = _ba_StatusManager_DelayedSensError;
                logicBlkDelayedSensError.Input[1] = _ba_standstill;

                //Logicblock if chOk or chNotOk
                LogicBlock logicBlkDelayedChNotOk = logicBlkDelayed[1];

                // These outputs back MeasurementDelayedNotOkSource and MeasurementDelayedOkSource
                // while the logic-block path is active.
                _ba_LogicBlockDelayedChNotOk = logicBlkDelayedChNotOk.Address.GetValueAddr(1);
                _ba_LogicBlockDelayedChOk = logicBlkDelayedChNotOk.Address.GetValueAddr(2);
                logicBlkDelayedChNotOk.Nofusedinputs = 2;
                logicBlkDelayedChNotOk.Type = 1; // 1 AND; 2 OR
                logicBlkDelayedChNotOk.Inversionmask = 0x00000000; // no invert
                logicBlkDelayedChNotOk.Input[0] = _ba_StatusManager_DelayedNokValue;
                logicBlkDelayedChNotOk.Input[1] = _ba_LogicBlockDelayedSensError;

            }


            //Test Block
            TestValueManagerInteger testVal = configContainer.GetBlock<TestValueManagerInteger>(_ba_TestManager);

            // WriteValueManager

            speed_with_test_value.EnableTestValueBypass = Testvalue_Enabled && _testValueSourceSelect == TestvalueSourceSelect.SPEED && !IsRedundant;
            // On a redundant profile neither bypass is enabled, so a test value is written but not
            // applied. Outside that case only the wrapper matching the selected target gets the
            // bypass.
            acc_with_test_value.EnableTestValueBypass = Testvalue_Enabled && _testValueSourceSelect == TestvalueSourceSelect.ACCELERATION && !IsRedundant;

            // The initial value 0 is what gets written when the parse fails.
            int val = 0;
            // The test value is scaled to thousandths and rounded to a whole number. A result
            // outside the int range does not parse, and val stays 0.
            // Example: 12.5 rpm becomes 12500.
            _ = int.TryParse(Math.Round(Testvalue * 1000, 0).ToString("0"), out val); // Limit decimal places to three (unit rpm)
            speed_with_test_value.TestValue = val;
            // The timeout is passed in seconds without scaling. The property comment notes that 0
            // means no timeout.
            speed_with_test_value.Timeout = Timeout;

            // One scaled value feeds both sources. Only the source whose bypass is enabled above
            // acts on it.
            acc_with_test_value.TestValue = val;
            acc_with_test_value.Timeout = Timeout;

            // Both wrappers write into the same TestValueManagerInteger, and ReadFromContainer
            // reads both back from it in the same order.
            speed_with_test_value.Write(testVal);
            acc_with_test_value.Write(testVal);

            //Monitoring Blocks
            switch(ChannelNo)
            {
                case 1: tag = 97; break;
                case 2: tag = 98; break;
            }


            // The monitoring block takes the test-value manager's first value. Its tag is 113 for
            // channel 1 and 114 for every other channel.
            configContainer.AllocBlocks<MonitoringInteger>(6, 1, x => x.Tag = ChannelNo == 1 ? (ushort)113 : (ushort)114)[0].Datasource = testVal.Address.GetValueAddr(1);

            // The flag goes to BasisInfo only. It does not influence the test-value manager writes
            // above.
            bii.SetValue(string.Format(TESTVALUETOCURRENTOUT, ChannelNo), TestvalueToCurrentOut_Enabled);

            if (!ChannelOff) //if measuringchannel is not active, don't even write meta data for it, as that will break other profiles like vibration since we don't have any fitting DSs in status
            {
                // This is the same status block address that the scalar sources' ValueSources
                // read. All speed metadata entries refer to it.
                var ba_SpeedMeasurementState = new BlockAddress(32, ChannelNo, 0);

                // When CheckChannelOKInStandstill is true, the metadata step reads the logic-block
                // addresses assigned earlier in this method, so it must stay after the logic-block
                // section.
                this.WriteMetadataToContainer<StatusDataSpeedExt>(configContainer, ba_SpeedMeasurementState);

            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Derived classes can override this to choose the bits behind the Protection flag. The
        /// base returns the common ssc.BYPASS mask for every channel.
        /// </summary>
        protected virtual uint GetBypassMask(uint BypassChXBDS, SystemStateConst ssc)
        {
            return ssc.BYPASS; 
        }

        /// <summary>
        /// This fills one BSON metadata document with the channel name and point id, the COK head
        /// flag and its flags, warning flags, status flags, status values, the trend widget, the
        /// Data section entries and the capturable channel info. It reads _feeder.PointId, so a
        /// feeder is required.
        /// </summary>
        protected virtual void WriteMetadataToContainer<T>(AtgContainer container, BlockAddress ba_SpeedMeasurementState)
        {
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(container);

            //NOT Redundant
            metaData.SetElement(BypassCokHelper.GetBypassAffectsChannelOkBsonPath(1), BypassAffectsCok);

            ProfileHelper.SetStatusMetaData(container, metaData);

            BsonDocument v1BsonChannel = metaData;

            string trendPointId = "";
            string fftPointId = "";

            // Outside channels 1 to 4, trendPointId and fftPointId stay empty. The trend keys then
            // start at ".UIType", and AddTimeDataWidgets receives an empty path.
            if (ChannelNo >= 1 && ChannelNo <= 4)
            {
                // For example, channel 2 uses the card info field "C2" and the channel field
                // "CH2".
                string cardField = "C" + ChannelNo.ToString();
                string channelField = "CH" + ChannelNo.ToString();

                trendPointId = MetaDataGuiPath + ".TimeDataWidgets.Trend";
                fftPointId = MetaDataGuiPath + ".TimeDataWidgets.FFT";
                v1BsonChannel.SetElement(MetaDataGuiPath + ".Name.TT", "lblChannel" + ChannelNo.ToString());
                v1BsonChannel.SetElement(MetaDataGuiPath + ".PointId.C", _feeder.PointId);
                v1BsonChannel.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(cardField, channelField) + ".TT", "lblPointId" + ChannelNo.ToString());
                v1BsonChannel.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE(cardField, channelField) + ".C", _feeder.PointId);
            }

            SystemStateConst ssc = new SystemStateConst();
            BlockDataSource bootupBlockDataSource = null;
            BlockDataSource chokBlockDataSource = null;
            BlockDataSource logicStatusSensBlockDataSource = null;
            BlockDataSource logicStatusMeaBlockDataSource = null;
            BlockDataSource testValBlockDataSource = null;
            uint bypassMask = 0u;
            // The card health source tests only the common software, hardware, not-operational and
            // temperature-shutdown bits, with no channel-specific bits.
            bootupBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.SW_ERR | ssc.HW_ERR | ssc.STATUS_NOT_OPERATIONAL | ssc.TEMP_SHUTDOWN);

            // This is the default channel-ok source. For a Hall sensor with the load resistor on
            // it is replaced below by the logic block status.
            chokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, GetChannelNOkMask(ChannelNo));
            // Channels other than 1 and 2 leave the sensor, signal and test-value sources null and
            // bypassMask 0, and the flags below are still written with those values.
            switch (ChannelNo)
            {
                case 1:
                {
                    logicStatusSensBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.SENSOR_IDX1_NOK);
                    logicStatusMeaBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.SIGNAL_AC_IDX1_NOK);
                    testValBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc._TEST_VALUE_1_ACTIVE);
                    bypassMask = ssc._BYPASS_CH1;
                    break;
                }
                case 2:
                {
                    logicStatusSensBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.SENSOR_IDX2_NOK);
                    logicStatusMeaBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssc.SIGNAL_AC_IDX2_NOK);
                    // On a redundant profile, channel 2 reports the channel-1 test value flag.
                    testValBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, IsRedundant ? ssc._TEST_VALUE_1_ACTIVE : ssc._TEST_VALUE_2_ACTIVE);
                    bypassMask = ssc._BYPASS_CH2;
                    break;
                }
            }

            if (CheckChannelOKInStandstill())
            {
                // A Hall sensor with the load resistor on takes sensor and channel-ok states from
                // the logic blocks. These addresses are set by WriteToContainer or
                // ReadFromContainer, so one of them must have run first.
                logicStatusSensBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_SystemState, blk => blk._LogicStatus[_ba_LogicBlockSensError._Index - 1], 2, 32768U);
                // _Index counts from 1, so logic block n is entry n - 1 of _LogicStatus. The
                // 2-byte value is tested against 32768, the same bit 15 (0x8000) used for
                // _LogicBlock_NokValue_BlockDataSource.
                chokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_SystemState, blk => blk._LogicStatus[_ba_LogicBlockChNotOk._Index - 1], 2, 32768U);
            }

            // With TrueColor ChNotOk and FalseColor Ok, a set bit in the chosen channel-ok source
            // shows as not ok.
            string trendIdHeadFlag = MetaDataGuiPath + ".Widgets.COK";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(v1BsonChannel, trendIdHeadFlag, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            v1BsonChannel.SetElement(trendIdHeadFlag + ".HeadFlag.TrueColor.C", "ChNotOk");
            v1BsonChannel.SetElement(trendIdHeadFlag + ".HeadFlag.FalseColor.C", "Ok");
            v1BsonChannel.SetElement(trendIdHeadFlag + ".HeadFlag.State.DS", chokBlockDataSource);

            string trendIdWarning = "";
            int flagIndex = 1;
            string flagNr = flagIndex.ToString();
            // The bypass state is read from _SystemStatus with the mask chosen by GetBypassMask,
            // which receives this channel's bypass bit.
            BlockDataSource bsonElement = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, GetBypassMask(bypassMask, ssc));

            // When bypass affects channel OK, the protection flag is added to the COK head flag
            // instead of to a separate Bypass widget.
            if (BypassAffectsCok)
            {
                trendIdWarning = trendIdHeadFlag;
            }
            else
            {
                trendIdWarning = MetaDataGuiPath + ".Widgets.Bypass";
                UIMetaDataFlagsWidgetPaths.SetUiWidget(v1BsonChannel, trendIdWarning, 1, GuiWidgetOrder.GLOBAL_FLAGS, "lblProtection");
                v1BsonChannel.SetElement(trendIdWarning + ".HeadFlag.TrueColor.C", "ChNotOk");
                v1BsonChannel.SetElement(trendIdWarning + ".HeadFlag.FalseColor.C", "Ok");
                v1BsonChannel.SetElement(trendIdWarning + ".HeadFlag.State.DS", bsonElement);
            }
            // Flag 1 is always the protection flag, on whichever widget trendIdWarning points to.
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNr) + ".TT", "lblProtection");
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNr) + ".C", "ChNotOk");
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNr) + ".C", "Ok");
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNr) + ".DS", bsonElement);



            // For a Hall sensor the sensor flag is shown only when the load resistor is on.
            // Otherwise the sensor bits are not part of the not-ok mask either (see
            // GetChannelNOkMask).
            if (!isHallSensor() || CheckChannelOKInStandstill())
            {
                // The COK flags are numbered 1 protection, 2 sensor, 3 signal, 4 card health.
                // Without the sensor flag, signal becomes 2 and card health 3. When the protection
                // flag moves to its own Bypass widget, the COK widget has no flag 1.
                flagIndex++;
                flagNr = flagIndex.ToString();
                v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNr) + ".TT", "lblSensor");
                v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNr) + ".C", "ChNotOk");
                v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNr) + ".C", "Ok");
                v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNr) + ".DS", logicStatusSensBlockDataSource);
            }
            flagIndex++;
            flagNr = flagIndex.ToString();
            v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNr) + ".TT", "lblSignal");
            v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNr) + ".C", "ChNotOk");
            v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNr) + ".C", "Ok");
            v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNr) + ".DS", logicStatusMeaBlockDataSource);

            

            flagIndex++;
            flagNr = flagIndex.ToString();
            v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNr) + ".TT", "lblCardHealth");
            v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNr) + ".C", "ChNotOk");
            v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNr) + ".C", "Ok");
            v1BsonChannel.SetElement(trendIdHeadFlag + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNr) + ".DS", bootupBlockDataSource);

            trendIdWarning = "";
            // flagIndex is incremented before each use, so warning flags are numbered from 2. Status
            // flags start at 1 because flagIndex is 0, and status value fields start at 2.
            flagIndex = 1;
            flagNr = flagIndex.ToString();

            trendIdWarning = MetaDataGuiPath + ".Widgets.WarningFlags";
            
            UIMetaDataFlagsWidgetPaths.SetUiWidget(v1BsonChannel, trendIdWarning, 1, GuiWidgetOrder.WARNING_FLAGS, "lblWarningFlags");

            flagIndex++;
            flagNr = flagIndex.ToString();
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNr) + ".TT", "lblGap");
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNr) + ".C", "ChNotOk");
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNr) + ".C", "Ok");
            // The gap warning is a 1-byte field tested against bit mask 1.
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, blk => blk._GapWarning, 1, 1));

            flagIndex++;
            flagNr = flagIndex.ToString();
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNr) + ".TT", "lblOverflow");
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNr) + ".C", "ChNotOk");
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNr) + ".C", "Ok");
            // The overflow is a 2-byte field tested against bit mask 1.
            v1BsonChannel.SetElement(trendIdWarning + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(ba_SpeedMeasurementState, blk => blk._Overflow, 2, 1));



            string trendIdStatus = "";
            flagIndex = 0;
            trendIdStatus = MetaDataGuiPath + ".Widgets.StatusFlagsSpeed";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(v1BsonChannel, trendIdStatus, 1, GuiWidgetOrder.STATUS_FLAGS, "lblStatusFlags");
            // The test value flag and its notification are only written when a test value is
            // enabled. Standstill and rotation then move up by one flag number.
            if (Testvalue_Enabled)
            {
                flagIndex++;

                flagNr = flagIndex.ToString();

                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNr) + ".TT", "lblTestValue");
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNr) + ".C", "Blue");
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNr) + ".C", "Gray");
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNr) + ".DS", testValBlockDataSource);


                // The state entry is keyed by ChannelNo, for example
                // "GUI.Notification.Warning.TestValueActive.State.1.State.DS". The text key is the
                // same for every channel.
                v1BsonChannel.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "TestValueActive", ChannelNo) + ".DS", testValBlockDataSource);
                v1BsonChannel.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "TestValueActive") + ".TT", "lblTestValueActive");
            }

            flagIndex++;

            flagNr = flagIndex.ToString();

            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNr) + ".TT", "lblStandstill");
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNr) + ".C", "Blue");
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNr) + ".C", "Gray");
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, blk => blk._Standstill, 1, 1));

            flagIndex++;

            flagNr = flagIndex.ToString();

            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagNr) + ".TT", "lblRotationDir");
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagNr) + ".C", "Blue");
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagNr) + ".C", "Gray");
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, blk => blk._RotDirection, 1, 1));

            flagIndex = 1;
            flagNr = flagIndex.ToString();
            trendIdStatus = string.Concat(MetaDataGuiPath, ".Widgets.StatusValues");
            GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.SetUiWidget(v1BsonChannel, trendIdStatus, 2, GuiWidgetOrder.STATUS_VALUES, "lblStatusValues");
            flagIndex++;

            flagNr = flagIndex.ToString();

            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(flagNr) + ".TT", "lblSpeed");
            // Speed and acceleration take scale and offset from their scalar sources, while the
            // minimum, maximum and voltage fields below use a fixed 1E-3 and 0.
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".DS", speed.ValueSource);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".S", speed.Scale);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".O", speed.Offset);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(flagNr) + ".DS", chokBlockDataSource);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(flagNr) + ".C", "unit_rotations_per_minute");

            flagIndex++;

            flagNr = flagIndex.ToString();

            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(flagNr) + ".TT", "lbl___min");
            // The minimum speed is a raw int scaled by 1E-3, so a raw 3000 shows as 3 rpm.
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, blk => blk._MinSpeed));
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".S", 1E-3f);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".O", 0f);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(flagNr) + ".DS", chokBlockDataSource);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(flagNr) + ".C", "unit_rotations_per_minute");

            flagIndex++;

            flagNr = flagIndex.ToString();

            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(flagNr) + ".TT", "lbl___max");
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, blk => blk._MaxSpeed));
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".S", 1E-3f);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".O", 0f);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(flagNr) + ".DS", chokBlockDataSource);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(flagNr) + ".C", "unit_rotations_per_minute");

            flagIndex++;
            flagNr = flagIndex.ToString();

            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(flagNr) + ".TT", "lblAcc");
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".DS", acc.ValueSource);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".S", acc.Scale);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".O", acc.Offset);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(flagNr) + ".DS", chokBlockDataSource);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(flagNr) + ".C", "unit_rotations_per_minute_per_second");

            flagIndex++;
            flagNr = flagIndex.ToString();

            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(flagNr) + ".TT", "lblSensSigMin");
            // The sensor voltages are raw shorts scaled by 1E-3, so the largest raw 32767 shows as
            // 32.767 V.
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(ba_SpeedMeasurementState, blk => blk._SensMin));
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".S", 1E-3f);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".O", 0f);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(flagNr) + ".C", "unit_volt");

            flagIndex++;

            flagNr = flagIndex.ToString();

            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(flagNr) + ".TT", "lblSensSigMax");
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(ba_SpeedMeasurementState, blk => blk._SensMax));
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".S", 1E-3f);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".O", 0f);
            v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(flagNr) + ".C", "unit_volt");
            // Trigger level fields are only published for static input mode, matching
            // TriggerLimitActive.
            if (Inputmode == InputModeSelect.STATIC)
            {
                // The status value fields are numbered speed 2, minimum 3, maximum 4, acceleration
                // 5, sensor minimum 6 and sensor maximum 7. Static mode adds trigger minimum 8 and
                // trigger maximum 9.
                flagIndex++;

                flagNr = flagIndex.ToString();

                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(flagNr) + ".TT", "lblTrigLvlMin");
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(ba_SpeedMeasurementState, blk => blk._TriggerLevelMin));
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".S", 1E-3f);
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".O", 0f);
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(flagNr) + ".C", "unit_volt");

                flagIndex++;

                flagNr = flagIndex.ToString();

                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(flagNr) + ".TT", "lblTrigLvlMax");
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(ba_SpeedMeasurementState, blk => blk._TriggerLevelMax));
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".S", 1E-3f);
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(flagNr) + ".O", 0f);
                v1BsonChannel.SetElement(trendIdStatus + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(flagNr) + ".C", "unit_volt");
            }


            // The trend widget takes its range maximum from Maximumspeed, not from MaxRangeSpeed,
            // and its minimum is fixed at 0.
            v1BsonChannel.SetElement(trendPointId + ".UIType.Name.C", "Trend");
            v1BsonChannel.SetElement(trendPointId + ".UIType.Version.C", 1);
            v1BsonChannel.SetElement(trendPointId + ".UIPriority.C", 2);
            v1BsonChannel.SetElement(trendPointId + ".UIOrder.C", 10);
            v1BsonChannel.SetElement(trendPointId + ".Name.TT", speed.DisplayNameStringId);


            v1BsonChannel.SetElement(trendPointId + ".UnitId.C", speed.UnitId);
            v1BsonChannel.SetElement(trendPointId + ".ValueRangeMin.C", 0d);
            v1BsonChannel.SetElement(trendPointId + ".ValueRangeMax.C", Maximumspeed);
            v1BsonChannel.SetElement(trendPointId + ".Value.DS", speed.ValueSource);
            v1BsonChannel.SetElement(trendPointId + ".Value.S", speed.Scale);
            v1BsonChannel.SetElement(trendPointId + ".Value.O", speed.Offset);
            v1BsonChannel.SetElement(trendPointId + ".Value.TD", 100);

            // The derived class adds its time-data widgets under the FFT path built above for
            // channels 1 to 4.
            AddTimeDataWidgets(v1BsonChannel, fftPointId);


            if (speed != null)
            {
                v1BsonChannel.SetElement(MetaDataDataPath + ".Speed.DS", speed.ValueSource);
                // The Data section stores the resolved unit id from i18nManager rather than the
                // raw "unit_rotations_per_minute" key used in the GUI fields.
                v1BsonChannel.SetElement(MetaDataDataPath + ".Speed.U", i18nManager.GetUnitId(speed.UnitId));
                v1BsonChannel.SetElement(MetaDataDataPath + ".Speed.IV", true);

                // Scale and offset are only written when they differ from the neutral values 1 and
                // 0.
                if (speed.Scale != 1)
                {
                    v1BsonChannel.SetElement(MetaDataDataPath + ".Speed.S", speed.Scale);
                }
                if (speed.Offset != 0)
                {
                    v1BsonChannel.SetElement(MetaDataDataPath + ".Speed.O", speed.Offset);
                }
            }

            // The Data section point id is written for every channel number. The GUI point id
            // above is written only for channels 1 to 4.
            v1BsonChannel.SetElement(MetaDataDataPath + ".PointId.C", _feeder.PointId);


            // The Data section's ChannelOK uses the same source as the COK head flag, so both
            // follow the logic block when the Hall path is active.
            v1BsonChannel.SetElement(MetaDataDataPath + ".ChannelOK.DS", chokBlockDataSource);

            v1BsonChannel.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
            v1BsonChannel.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);

            // The minimum, maximum and difference speeds are raw ints with a 1E-3 scale and the
            // speed unit.
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedMin.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, blk => blk._MinSpeed));
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedMin.O", 0f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedMin.S", 1E-3f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedMin.U", i18nManager.GetUnitId(speed.UnitId));

            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, blk => blk._MaxSpeed));
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedMax.O", 0f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedMax.S", 1E-3f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedMax.U", i18nManager.GetUnitId(speed.UnitId));

            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedDiff.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, blk => blk._DiffSpeed));
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedDiff.O", 0f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedDiff.S", 1E-3f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedDiff.U", i18nManager.GetUnitId(speed.UnitId));

            v1BsonChannel.SetElement(MetaDataDataPath + ".Acceleration.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(ba_SpeedMeasurementState, blk => blk._Acceleration));
            v1BsonChannel.SetElement(MetaDataDataPath + ".Acceleration.O", 0f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".Acceleration.S", 1E-3f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".Acceleration.U", i18nManager.GetUnitId("unit_rotations_per_minute_per_second"));

            v1BsonChannel.SetElement(MetaDataDataPath + ".SensorVoltageMin.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(ba_SpeedMeasurementState, blk => blk._SensMin));
            v1BsonChannel.SetElement(MetaDataDataPath + ".SensorVoltageMin.O", 0f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SensorVoltageMin.S", 1E-3f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SensorVoltageMin.U", i18nManager.GetUnitId("unit_volt"));

            v1BsonChannel.SetElement(MetaDataDataPath + ".SensorVoltageMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(ba_SpeedMeasurementState, blk => blk._SensMax));
            v1BsonChannel.SetElement(MetaDataDataPath + ".SensorVoltageMax.O", 0f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SensorVoltageMax.S", 1E-3f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".SensorVoltageMax.U", i18nManager.GetUnitId("unit_volt"));

            v1BsonChannel.SetElement(MetaDataDataPath + ".TriggerLevelMin.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(ba_SpeedMeasurementState, blk => blk._TriggerLevelMin));
            v1BsonChannel.SetElement(MetaDataDataPath + ".TriggerLevelMin.O", 0f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".TriggerLevelMin.S", 1E-3f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".TriggerLevelMin.U", i18nManager.GetUnitId("unit_volt"));

            v1BsonChannel.SetElement(MetaDataDataPath + ".TriggerLevelMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(ba_SpeedMeasurementState, blk => blk._TriggerLevelMax));
            v1BsonChannel.SetElement(MetaDataDataPath + ".TriggerLevelMax.O", 0f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".TriggerLevelMax.S", 1E-3f);
            v1BsonChannel.SetElement(MetaDataDataPath + ".TriggerLevelMax.U", i18nManager.GetUnitId("unit_volt"));

            // The current tooth count is written as a raw ushort without scale, offset or unit.
            v1BsonChannel.SetElement(MetaDataDataPath + ".CurrentTeeth.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(ba_SpeedMeasurementState, blk => blk._CurrentTeeth));

            // Maximumspeed is the measuring range here. A zero value breaks consumers of this
            // range (see the comment to the right).
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedRangeMax.C", Maximumspeed);//Messrange will error on RDIS Module if equal to zero
            v1BsonChannel.SetElement(MetaDataDataPath + ".SpeedRangeMax.U", i18nManager.GetUnitId(speed.UnitId));


            // These five flag sources match the ones used by the warning and status flag widgets,
            // with the same widths and bit masks.
            v1BsonChannel.SetElement(MetaDataDataPath + ".Overflow.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(ba_SpeedMeasurementState, blk => blk._Overflow, 2, 1));
            v1BsonChannel.SetElement(MetaDataDataPath + ".Standstill.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, blk => blk._Standstill, 1, 1));
            v1BsonChannel.SetElement(MetaDataDataPath + ".SensorError.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, blk => blk._SensorError, 1, 1));
            v1BsonChannel.SetElement(MetaDataDataPath + ".GapWarning.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, blk => blk._GapWarning, 1, 1));
            v1BsonChannel.SetElement(MetaDataDataPath + ".RotDirection.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(ba_SpeedMeasurementState, blk => blk._RotDirection, 1, 1));

            // The physical quantity id is derived from the speed unit and stored as a byte.
            v1BsonChannel.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)CommonUIInterface.I18n.Units.GetPhysicalQuantity(speed.UnitId).Id);



            // If no basic monitor group is present, "-" is used for card and machine names.
            var otherBase = parent.ConfigGroups.OfType<WendyDavConfigGroup>().FirstOrDefault(g => g.Model is WendyProfileModule.WendyMonitorBasicViewModel);

            string cardName = "-";

            string machineName = "-";

            if (otherBase != null)
            {
                var monViewModel = otherBase.Model as WendyProfileModule.WendyMonitorBasicViewModel;

                if(monViewModel != null)
                {
                    cardName = monViewModel.CardName;
                    machineName = monViewModel.Machine;
                }
            }

            // The display name depends on redundancy through MeasurementKey. The scale factor is
            // the feeder's Volt2SIFactor cast to float.
            CapturableChannelsMetaDataPaths.SetChannelInfo(v1BsonChannel, ChannelNo, this._feeder.PointId, cardName, machineName, MeasurementDisplayName, (float)_feeder.Volt2SIFactor, _feeder.UnitId, CommonUIInterface.I18n.Units.GetPhysicalQuantity(_feeder.UnitId).Name, "Data.Channel" + ChannelNo.ToString() + ".ChannelOK");



            // The metadata document fetched at the start is written back once at the end. The
            // earlier Set only stores the bypass element.
            ProfileHelper.SetStatusMetaData(container, v1BsonChannel);
        }


        /// <summary>
        /// Each gauge's COK source is MeasurementNotOkBlockDataSource, which is only assigned by
        /// WriteToContainer, so this should follow WriteToContainer for the same container.
        /// </summary>
        public void WriteDefaultWidgets(AtgContainer configContainer)
        {
            // An inactive channel publishes no gauge widgets, just as it writes no metadata.
            if (ChannelOff)
            {
                return;
            }

            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            // The wrappers are passed, so each gauge takes its ranges, value source, scale and
            // unit from them.
            AddWidget(speed_with_test_value, statusMetaData);
            AddWidget(acc_with_test_value, statusMetaData);

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        /// <summary>
        /// This adds one linear gauge for the source under this channel's widget group unless a
        /// widget already uses a data source of the same name. The document is changed in place,
        /// and the caller writes it back.
        /// </summary>
        private void AddWidget(WendyProfileModule.Interfaces.NumericScalarSource scalarSource, BsonDocument bson)
        {
            //Creates string similar to:
            //GUI.Channels.1.Widgets.AccX
            var widget_path = MetaDataGuiPath + ".Widgets" + "." +
                UIMetaDataPaths.GetWidgetName(scalarSource.Name, "LinGaugeStatic", "MISC" + ChannelNo.ToString());

            //Search all widgets for any widget that has at least one data sourced that is also used by our scalarSource
            BsonNode widgetsGroup = (BsonNode)bson.GetElement(MetaDataGuiPath + ".Widgets");
            // The widget is added only if no widget under this channel already uses a data source
            // with the same name, so user-placed widgets are kept.
            if (widgetsGroup == null || !widgetsGroup.Elements.Any(e => UIMetaDataPaths.GetDataSrcNameFromWidgetName(e.ElementName) == scalarSource.Name))
            {
                // Every key below is relative to widget_path, which is built from the source name,
                // the gauge type and "MISC" plus ChannelNo.
                bson.SetElement(widget_path + ".UIType.Name.C", "LinGaugeStatic");
                bson.SetElement(widget_path + ".UIType.Version.C", 1);
                bson.SetElement(widget_path + ".UIPriority.C", 2);
                // UIOrder is 141 for channel 1 and 142 for channel 2.
                bson.SetElement(widget_path + ".UIOrder.C", 140 + ChannelNo);
                bson.SetElement(widget_path + ".Name.TT", scalarSource.DisplayNameStringId);
                // The gauge range is the one UpdateRanges copied in at the start of
                // WriteToContainer.
                bson.SetElement(widget_path + ".MeasRangeMax.C", scalarSource.RangeMax);
                bson.SetElement(widget_path + ".MeasRangeMin.C", scalarSource.RangeMin);
                bson.SetElement(widget_path + ".Value.DS", scalarSource.ValueSource);
                bson.SetElement(widget_path + ".Value.S", (float)scalarSource.Scale);
                bson.SetElement(widget_path + ".Unit.C", scalarSource.UnitId);
                // The gauge shows the channel state from MeasurementNotOkBlockDataSource, which
                // switches to the logic block on the Hall path.
                bson.SetElement(widget_path + ".COK.DS", MeasurementNotOkBlockDataSource);
                bson.SetElement(widget_path + ".StartValue.C", 0d);
            }

        }

        /// <summary>
        /// For channel 1, a non-Hall sensor and BypassAffectsCok true, this gives SW_ERR, HW_ERR,
        /// TEMP_SHUTDOWN, STATUS_NOT_OPERATIONAL, BYPASS, SIGNAL_AC_IDX1_NOK and SENSOR_IDX1_NOK.
        /// The result follows the current BypassAffectsCok and sensor type, and it feeds both the
        /// status manager mask and the channel-ok data sources.
        /// </summary>
        public virtual uint GetChannelNOkMask(int channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();

            uint mask = 0;
            mask |= ssc.SW_ERR;
            mask |= ssc.HW_ERR;
            mask |= ssc.TEMP_SHUTDOWN;
            mask |= ssc.STATUS_NOT_OPERATIONAL;
            if (BypassAffectsCok)
            {
                mask |= ssc.BYPASS;
            }

            // Only channels 1 and 2 get a signal bit. Other channels see only the common bits.
            if (channelNo == 1)
            {
                mask |= ssc.SIGNAL_AC_IDX1_NOK;
            }
            else if (channelNo == 2)
            {
                mask |= ssc.SIGNAL_AC_IDX2_NOK;
            }

            // For Hall sensors the sensor-error bits are left out of the not-ok mask.
            if (!isHallSensor())
            {
                mask |= GetSensErrorMask(channelNo);
            }

            return mask;
        }

        /// <summary>
        /// This uses the same common bits as GetChannelNOkMask, with the delayed signal and delayed
        /// sensor bits in place of the undelayed ones. WriteToContainer uses it for the delayed
        /// Internalstate entry.
        /// </summary>
        public virtual uint GetChannelDelayedNOkMask(int channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();

            uint mask = 0;
            mask |= ssc.SW_ERR;
            mask |= ssc.HW_ERR;
            mask |= ssc.TEMP_SHUTDOWN;
            mask |= ssc.STATUS_NOT_OPERATIONAL;
            if (BypassAffectsCok)
            {
                mask |= ssc.BYPASS;
            }

            if (channelNo == 1)
            {
                mask |= ssc.SIGNAL_AC_IDX1_NOK_DELAYED;
            }
            else if (channelNo == 2)
            {
                mask |= ssc.SIGNAL_AC_IDX2_NOK_DELAYED;
            }

            if (!isHallSensor())
            {
                mask |= GetSensErrorDelayedMask(channelNo);
            }

            return mask;
        }

        /// <summary>
        /// Channels other than 1 and 2 get 0. Their sensor-error Internalstate entry then has an
        /// empty mask.
        /// </summary>
        public uint GetSensErrorMask(int channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();

            uint mask = 0;
            if (channelNo == 1)
            {
                mask |= ssc.SENSOR_IDX1_NOK;
            }
            else if (channelNo == 2)
            {
                mask |= ssc.SENSOR_IDX2_NOK;
            }

            return mask;
        }

        /// <summary>
        /// Channels other than 1 and 2 get 0, as in GetSensErrorMask.
        /// </summary>
        public uint GetSensErrorDelayedMask(int channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();

            uint mask = 0;
            if (channelNo == 1)
            {
                mask |= ssc.SENSOR_IDX1_NOK_DELAYED;
            }
            else if (channelNo == 2)
            {
                mask |= ssc.SENSOR_IDX2_NOK_DELAYED;
            }

            return mask;
        }


        #region Read

        //Read
        public void ReadFromContainer(AtgContainer configContainer)
        {
            // This mirrors WriteToContainer: it loads the custom flag, ranges and speed block,
            // validates the logic blocks on the Hall path, restores the test-value settings and
            // current-out flag, then resyncs the ranges and resets the change detector.
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name + $"(configContainer.Index: {configContainer.Index}, channelNo: {ChannelNo})");
            }

            BasisInfo bii = configContainer.GetBlock<BasisInfo>((byte)10, 1);
            // SetCustomSettings raises a refresh of every binding, so the editor's Active states
            // update right after the flag is loaded.
            SetCustomSettings(MEASUREMENT_GROUP, bii.GetValue<bool>(string.Format(MEASUREMENT_CUSTOM, ChannelNo)));

            // The ranges and speed settings are read before the status manager and logic blocks.
            // The logic block branch depends on the sensor set on the feeder, not on read data.
            InitMinMaxRanges(configContainer);
            ReadMeasureSpeedFromContainer(configContainer);
            ReadStatusManagerFromContainer(configContainer);

            if (CheckChannelOKInStandstill())
            {
                // The tag comes from InitBlockAddresses: 97 for channel 1, 98 for channel 2. Any
                // other channel keeps tag 0.
                LogicBlock[] logicBlk = configContainer.GetAllocBlocks<LogicBlock>((byte)13, x => x.Tag == tag);
                // The read side mirrors the write side. The count and every field must match what
                // WriteToContainer set, or a ProfileConstandException is thrown, unless
                // ProfileHelper.checkInactive() disables the checks.
                if (!ProfileHelper.checkInactive()) if (logicBlk.Length != 4) throw new ProfileConstandException("logicBlk.Length");

                // The blocks are taken by position, so they must come back in allocation order.
                // The comparisons against _ba_* addresses rely on InitBlockAddresses having built
                // the same addresses for this ChannelNo.
                LogicBlock logicBlkSensError = logicBlk[0];
                if (!ProfileHelper.checkInactive()) if (logicBlkSensError.Nofusedinputs != 2) throw new ProfileConstandException("logicBlkSensError.Nofusedinputs"); // OR of 2 value
                if (!ProfileHelper.checkInactive()) if (logicBlkSensError.Type != 0) throw new ProfileConstandException("logicBlkSensError.Type"); // OR
                if (!ProfileHelper.checkInactive()) if (logicBlkSensError.Inversionmask != 0x00000000) throw new ProfileConstandException("logicBlkSensError.Inversionmask"); // no invert
                if (!ProfileHelper.checkInactive()) if (logicBlkSensError.Input[0] != _ba_StatusManager_SensError) throw new ProfileConstandException("logicBlkSensError.Input[0]");
                if (!ProfileHelper.checkInactive()) if (logicBlkSensError.Input[1] != _ba_standstill) throw new ProfileConstandException("logicBlkSensError.Input[1]");

                // This address must be taken before logicBlkChNotOk is checked, because its
                // Input[1] is compared against it.
                _ba_LogicBlockSensError = logicBlkSensError.Address.GetValueAddr(1);

                LogicBlock logicBlkChNotOk = logicBlk[1];
                if (!ProfileHelper.checkInactive()) if (logicBlkChNotOk.Nofusedinputs != 2) throw new ProfileConstandException("logicBlkChNotOk.Nofusedinputs");
                if (!ProfileHelper.checkInactive()) if (logicBlkChNotOk.Type != 1) throw new ProfileConstandException("logicBlkChNotOk.Type"); // 1 AND; 2 OR
                if (!ProfileHelper.checkInactive()) if (logicBlkChNotOk.Inversionmask != 0x00000000) throw new ProfileConstandException("logicBlkChNotOk.Inversionmask"); // no invert
                if (!ProfileHelper.checkInactive()) if (logicBlkChNotOk.Input[0] != _ba_StatusManager_NokValue) throw new ProfileConstandException("logicBlkChNotOk.Input[0]");
                if (!ProfileHelper.checkInactive()) if (logicBlkChNotOk.Input[1] != _ba_LogicBlockSensError) throw new ProfileConstandException("logicBlkChNotOk.Input[1]");

                // These addresses replace any from an earlier write, so the not-ok and ok
                // properties point into the container just read.
                _ba_LogicBlockChNotOk = logicBlkChNotOk.Address.GetValueAddr(1);
                _ba_LogicBlockChOk = logicBlkChNotOk.Address.GetValueAddr(2);

                LogicBlock logicBlkDelayedSensError = logicBlk[2];
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedSensError.Nofusedinputs != 2) throw new ProfileConstandException("logicBlkDelayedSensError.Nofusedinputs"); // OR of 2 value
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedSensError.Type != 0) throw new ProfileConstandException("logicBlkDelayedSensError.Type"); // OR
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedSensError.Inversionmask != 0x00000000) throw new ProfileConstandException("logicBlkDelayedSensError.Inversionmask"); // no invert
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedSensError.Input[0] != _ba_StatusManager_DelayedSensError) throw new ProfileConstandException("logicBlkDelayedSensError.Input[0]");
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedSensError.Input[1] != _ba_standstill) throw new ProfileConstandException("logicBlkDelayedSensError.Input[1]");


                // As on the undelayed side, this must be set before
                // logicBlkDelayedChNotOk.Input[1] is compared against it.
                _ba_LogicBlockDelayedSensError = logicBlkDelayedSensError.Address.GetValueAddr(1);

                LogicBlock logicBlkDelayedChNotOk = logicBlk[3];
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedChNotOk.Nofusedinputs != 2) throw new ProfileConstandException("logicBlkDelayedChNotOk.Nofusedinputs");
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedChNotOk.Type != 1) throw new ProfileConstandException("logicBlkDelayedChNotOk.Type"); // 1 AND; 2 OR
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedChNotOk.Inversionmask != 0x00000000) throw new ProfileConstandException("logicBlkDelayedChNotOk.Inversionmask"); // no invert
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedChNotOk.Input[0] != _ba_StatusManager_DelayedNokValue) throw new ProfileConstandException("logicBlkDelayedChNotOk.Input[0]");
                if (!ProfileHelper.checkInactive()) if (logicBlkDelayedChNotOk.Input[1] != _ba_LogicBlockDelayedSensError) throw new ProfileConstandException("logicBlkDelayedChNotOk.Input[1]");

                _ba_LogicBlockDelayedChNotOk = logicBlkDelayedChNotOk.Address.GetValueAddr(1);
                _ba_LogicBlockDelayedChOk = logicBlkDelayedChNotOk.Address.GetValueAddr(2);


            }

            // The test-value manager is read from the fixed per-channel address, so it is found
            // even when no logic blocks exist.
            TestValueManagerInteger testVal = configContainer.GetBlock<TestValueManagerInteger>(_ba_TestManager);

            speed_with_test_value.Read(testVal);
            acc_with_test_value.Read(testVal);

            // If both bypasses were read as enabled, the acceleration branch runs last and its
            // target, value and timeout win.
            Testvalue_Enabled = false;

            if (speed_with_test_value.EnableTestValueBypass)
            {
                _testValueSourceSelect = TestvalueSourceSelect.SPEED;
                Testvalue_Enabled = true;
                // This reverses the write-side scaling by 1000, so a stored 12500 reads back as
                // 12.5.
                Testvalue = (speed_with_test_value.TestValue / 1000d);
                // The timeout is taken unscaled, matching the write side.
                Timeout = speed_with_test_value.Timeout;
            }

            if (acc_with_test_value.EnableTestValueBypass)
            {
                _testValueSourceSelect = TestvalueSourceSelect.ACCELERATION;
                Testvalue_Enabled = true;
                // The acceleration test value is scaled back from thousandths like the speed
                // value.
                Testvalue = (acc_with_test_value.TestValue / 1000d);
                Timeout = acc_with_test_value.Timeout;
            }

            // A container without this key leaves current-out disabled.
            TestvalueToCurrentOut_Enabled = bii.GetValueOrFallback<bool>(string.Format(TESTVALUETOCURRENTOUT, ChannelNo), false);


            // The ranges are pushed to the scalar sources before the change detector is reset, so
            // the loaded state counts as unchanged.
            UpdateRanges();

            // The derived reset runs after every loaded value has gone through its setter, so none
            // of those assignments counts as a change.
            ResetChangeDetector();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// This returns at once when ProfileHelper disables the checks. Otherwise it fetches the
        /// shared status manager block at (4, 1), the same block WriteToContainer fills.
        /// </summary>
        protected void ReadStatusManagerFromContainer(AtgContainer configContainer)
        {
            if (ProfileHelper.checkInactive())
                return;

            StatusManager common = configContainer.GetBlock<StatusManager>((byte)4, 1);
        }
        #endregion

        //InitSettings
        private void InitSettings()
        {
            //Device
            Inputedge = InputEdgeSelect.POSITIVE_EDGE;
            // Defaults go through the property setters, so each raises PropertyChanged. The change
            // detector is only created after this method returns.
            Averaging = true;
            // The threshold defaults depend on the sensor type. A Hall sensor gets 11.5 V / 15.5 V
            // and a gap of 25, and others get -15 V / -13 V and a gap of -1.8.
            _feeder_RangesAndCoChanged();
            Accdampingtime = 0.1; // s
            Standstilltime = 10; // s
            Transmissionratio = 1;
            Offstracking = false;
            Prefrotdirection = WorkmodeSelect.NORMAL;
            Resrotdirection = ResetRotationLevelSelect.LOW;
            Pulseoutactiv = true;
            ActivateAdvancedSynchronization = true;
            Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
            Pulseoutinvers = WorkmodeSelect.NORMAL;
            // The range setters call UpdateRanges, which dereferences speed and acc, so
            // InitSettings must run after InitScalarSources.
            MinRangeSpeed = 0;
            MaxRangeSpeed = 20000;
            MinRangeAcc = -10000;
            MaxRangeAcc = 10000;
            Testvalue_Enabled = false;
            Testvalue = 0;
            Timeout = 0;
            TestvalueToCurrentOut_Enabled = false;
        }

        /// <summary>
        /// ResetCustomSetting calls this. It restores the optional settings and ranges, but not the
        /// trigger thresholds, input mode, measure mode, teeth, maximum speed, symmetry, glitch
        /// suppression or test target.
        /// </summary>
        protected virtual void ResetPropertyDefaults()
        {
            //Device
            Inputedge = InputEdgeSelect.POSITIVE_EDGE;
            Averaging = true;
            
            //Note: For some reason the default gap threshold value isn't changed in the profile after triggering a rangeandcochange in a feeder, therefore we forcefully reset the property to a changed value before setting the correct one:
            PropertyHelper.ForcePropertyChange(x => Gap_Thr_Limit = x, GetDefaultGapThreshold());

            // The numeric settings go through ForcePropertyChange like the gap threshold, while
            // the enum and bool settings are assigned directly.
            PropertyHelper.ForcePropertyChange(x => Accdampingtime = x, 0.1);
            PropertyHelper.ForcePropertyChange(x => Standstilltime = x, (ushort)10);
            PropertyHelper.ForcePropertyChange(x => Transmissionratio = x, 1d);
            Prefrotdirection = WorkmodeSelect.NORMAL;
            Resrotdirection = ResetRotationLevelSelect.LOW;
            Pulseoutactiv = true;
            ActivateAdvancedSynchronization = true;
            Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
            Pulseoutinvers = WorkmodeSelect.NORMAL;
            PropertyHelper.ForcePropertyChange(x => MinRangeSpeed = x, 0);
            // A reset sets the speed range maximum to the current Maximumspeed, not to 20000.
            PropertyHelper.ForcePropertyChange(x => MaxRangeSpeed = x, Maximumspeed);
            PropertyHelper.ForcePropertyChange(x => MinRangeAcc = x, -10000);
            PropertyHelper.ForcePropertyChange(x => MaxRangeAcc = x, 10000);
            // Only the enable flag, value, timeout and current-out flag are reset.
            // _testValueSourceSelect keeps its current target.
            Testvalue_Enabled = false;
            PropertyHelper.ForcePropertyChange(x => Testvalue = x, 0);
            PropertyHelper.ForcePropertyChange(x => Timeout = x, 0);
            TestvalueToCurrentOut_Enabled = false;
        }

        #region Device


        //Angezeigt als Device channel N.O.
        // 0 ... active      
        // 1 ... inactive
        [Order(10)]
        [CommonDAVFramework.Attributes.GroupAttribute("Measurement")]
        [DisplayName("lblChanneloff")]
        [Description("ttInputchannelactive0inactive1")]
        [CommonDAVFramework.Attributes.Active("!IsNotRedundant")]
        [CommonDAVFramework.Attributes.Visible("!IsNotRedundant")]
        public bool ChannelOff
        {
            // The byte field stores 0 for active and 1 for off. ScalarSources is raised as well,
            // so consumers refresh the source list.
            get => ((bool)(StandartConversion.Convert<bool>(_ChannelOff)));
            // The value also decides whether WriteToContainer writes metadata and whether
            // WriteDefaultWidgets adds gauges, and it fills InactiveChannels.
            set
            {
                _ChannelOff = StandartConversion.Convert<byte>(value);
                RaisePropertyChanged("ChannelOff");
                RaisePropertyChanged("ScalarSources");
            }
        }

        //Angezeigt als Device channel N.1
        [Order(60)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblInputmode")]
        [Description("lbl0Staticinputslow1dynamicinputfast")]
        [RangeValidator(Min = "0", Max = "1")]
        [CommonDAVFramework.Attributes.Active("!ChannelNotOff")]
        [CommonDAVFramework.Attributes.Visible("!IsRedundantChannel1")]
        public InputModeSelect Inputmode
        {
            // The input mode drives TriggerLimitActive, the command's CanExecute, the c2 limit in
            // CheckFrequency, and whether the trigger level fields are published.
            get
            {
                return _InputMode;
            }
            set
            {
                _InputMode = value;
                RaisePropertyChanged(nameof(Inputmode));
            }
        }


        //Angezeigt als Device channel N.2
        [Order(20)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblMeasuremode")]
        [Description("lblMessmode01perrot1nperrot2nperrotvariable")]
        [RangeValidator(Min = "0", Max = "2")]//MeasureModeSelect
        [CommonDAVFramework.Attributes.Active("!ChannelNotOff")]
        [CommonDAVFramework.Attributes.Visible("!IsRedundantChannel1")]
        public MeasureModeSelect Measuremode
        {
            // N_PER_ROTATION_VARIABLE makes Maximumspeed editable through MaximumSpeedActive.
            // OverviewLine1 shows this value in the overview.
            get
            {
                return _MeasureMode;
            }
            set
            {
                _MeasureMode = value;
                RaisePropertyChanged(nameof(Measuremode));
            }
        }



        //Angezeigt als Device channel N.0
        [Order(100)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblInputedge")]
        [Description("lblInputsignaledge0posedge1negedge")]
        [RangeValidator(Min = "0", Max = "1")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public InputEdgeSelect Inputedge
        {
            get
            {
                return _InputEdge;
            }
            set
            {
                _InputEdge = value;
                RaisePropertyChanged(nameof(Inputedge));
            }
        }


        //Angezeigt als Device channel N.3
        [Order(90)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblNumberofteeth")]
        [Description("lbl11000Numberofteeth")]
        [RangeValidator(Min = "1", Max = "1000")]
        [CommonDAVFramework.Attributes.Active("!ChannelNotOff")]
        [CommonDAVFramework.Attributes.Visible("!IsRedundantChannel1")]
        public ushort Numberofteeth
        {
            // Together with Maximumspeed this sets the tooth frequency c1 in CheckFrequency. The
            // validator allows 1 to 1000.
            get
            {
                return _NumberOfTeeth;
            }
            set
            {
                _NumberOfTeeth = value;
                RaisePropertyChanged(nameof(Numberofteeth));
                // The result is discarded here; the cross check is evaluated separately.
                CheckIfSyncPulseIsActive();
            }
        }


        //Angezeigt als Device channel N.4
        [Order(120)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblAveraging")]
        [Description("lblAveraging0off1on")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public bool Averaging
        {
            get
            {
                // The value is stored as a ushort, 0 for off and 1 for on.
                return ((bool)(StandartConversion.Convert<bool>(_Averaging)));
            }
            set
            {
                _Averaging = StandartConversion.Convert<ushort>(value);
                RaisePropertyChanged(nameof(Averaging));
            }
        }


        //Angezeigt als Device channel N.5
        // unit=rpm
        [Order(40)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblMaximumspeed")]
        [Description("lblMaximumspeedonlyformessmode2anddigitalglitchinputfilter")]
        [CommonDAVFramework.Attributes.Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "0", Max = "999999")]
        [CommonDAVFramework.Attributes.Active("!MaximumSpeedActive")]
        [CommonDAVFramework.Attributes.Visible("!IsRedundantChannel1")]
        
        public int Maximumspeed
        {
            // Maximumspeed feeds the tooth frequency check, the trend range maximum, Data
            // SpeedRangeMax, OverviewLine2 and the MaxRangeSpeed value restored by
            // ResetPropertyDefaults.
            get
            {
                return _MaximumSpeed;
            }
            set
            {
                _MaximumSpeed = value;
                RaisePropertyChanged(nameof(Maximumspeed));

                UpdateRanges();
            }
        }


        //Angezeigt als Device channel N.6
        // Starting value with 1 % (Basis 100 %)
        // unit=%
        [Order(50)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblSymmetry")]
        [Description("lblSymmetry050prozentonlyfordigitalglitchinputfilter")]
        [CommonDAVFramework.Attributes.Unit("unit_percent", "false")]
        [RangeValidator(Min = "1", Max = "50")]
        [CommonDAVFramework.Attributes.Active("!SymmetryActive")]
        [CommonDAVFramework.Attributes.Visible("!IsRedundantChannel1")]
        public short Symmetry
        {
            // Symmetry divides c1 in calcShortPulseFrequency. Its validator allows 1 to 50, with
            // 50 giving c2 = c1.
            get
            {
                return _Symmetry;
            }
            set
            {
                _Symmetry = value;
                RaisePropertyChanged(nameof(Symmetry));
            }
        }

        //Angezeigt als Device channel N.7
        // unit=V
        [Order(70)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblUppertriggerthresholdlimit")]
        [Description("lblUppertriggerthresholdlimitonlyforinputmode0")]
        [CommonDAVFramework.Attributes.Unit("unit_volt", "false")]
        [RangeValidator(Min = "!MinThrLimit", Max = "!MaxThrLimit")]
        [CommonDAVFramework.Attributes.ActionHook("AutoSet", "Set", "lblAutoSetTriggerThreshold")]
        [CommonDAVFramework.Attributes.Active("!TriggerLimitActive")]
        public double Up_Tr_Thr_Limit
        {
            // SetThresholdsFunctionImpl and _feeder_RangesAndCoChanged also write this value. Its
            // validator bounds come from MinThrLimit and MaxThrLimit, which depend on the sensor
            // type.
            get
            {
                return _Up_Tr_Thr_Limit;
            }
            set
            {
                _Up_Tr_Thr_Limit = value;

                RaisePropertyChanged(nameof(Up_Tr_Thr_Limit));
            }
        }


        //Angezeigt als Device channel N.8
        // → Trigger threshold = Min value + 0,9 * (max - min (Voltage))
        // unit=V
        [Order(80)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblLowertriggerthresholdlimit")]
        [Description("lblLowertriggerthresholdlimitonlyforinputmode0")]
        [CommonDAVFramework.Attributes.Unit("unit_volt", "false")]
        [RangeValidator(Min = "!MinThrLimit", Max = "!MaxThrLimit")]
        [CommonDAVFramework.Attributes.Active("!TriggerLimitActive")]
        public double Lo_Tr_Thr_Limit
        {
            // CheckInputRangeSetting requires this to stay below Up_Tr_Thr_Limit while the trigger
            // limits are active.
            get
            {
                return _Lo_Tr_Thr_Limit;
            }
            set
            {
                _Lo_Tr_Thr_Limit = value;
                RaisePropertyChanged(nameof(Lo_Tr_Thr_Limit));
            }
        }


        //Angezeigt als Device channel N.9
        // Offsetkompensation an die Feldebene
        // Auto tracking threshold to current values –  NamurNE43
        [Order(85)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblOffsettracking")]
        [Description("lblOffsettracking0off1on")]
        [CommonDAVFramework.Attributes.Active("!TriggerLimitActive")]
        [CommonDAVFramework.Attributes.Visible("!IsRedundantChannel1")]
        public bool Offstracking
        {
            // The value is stored as a byte, 0 for off and 1 for on, and it is editable only under
            // the same condition as the trigger thresholds.
            get
            {
                return ((bool)(StandartConversion.Convert<bool>(_OffsTracking)));
            }
            set
            {
                _OffsTracking = StandartConversion.Convert<byte>(value);
                RaisePropertyChanged(nameof(Offstracking));
            }
        }


        //Angezeigt als Device channel N.10
        // unit=V
        [Order(130)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblGapthresholdlimit")]
        [Description("lblGapthresholdlimitonlyforeddycurrentsensor")]
        [CommonDAVFramework.Attributes.Unit("unit_volt", "false")]
        [RangeValidator(Min = "-25", Max = "!GetMaxGapThrLimit")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public double Gap_Thr_Limit
        {
            // The validator allows -25 up to GetMaxGapThrLimit. ResetPropertyDefaults and the
            // feeder event restore the sensor-dependent default.
            get
            {
                return _Gap_Thr_Limit;
            }
            set
            {
                _Gap_Thr_Limit = value;
                RaisePropertyChanged(nameof(Gap_Thr_Limit));
            }
        }

        /// <summary>
        /// This is virtual, so a derived class can raise or lower the gap threshold validator's
        /// maximum, which is 25 here.
        /// </summary>
        public virtual double GetMaxGapThrLimit
        {
            get
            {
                return 25;
            }
        }


        //Angezeigt als Device channel N.12
        // unit=s
        [Order(140)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblAccelerationdampingtime")]
        [Description("lblAccelerationdampingtimedesc")]
        [CommonDAVFramework.Attributes.Unit("unit_second", "false")]
        [RangeValidator(Min = "0", Max = "5")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public double Accdampingtime
        {
            // The damping time is edited in seconds from 0 to 5. InitSettings and
            // ResetPropertyDefaults restore 0.1.
            get
            {
                return _AccDampingTime;
            }
            set
            {
                _AccDampingTime = value;
                RaisePropertyChanged(nameof(Accdampingtime));
            }
        }


        //Angezeigt als Device channel N.14
        // Note: 0.1 second is the shortest reset time equal to 0.1 second of the measuring. This will be reached on values from 0.1 - 42,9 sec. 
        // unit=s
        [Order(150)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblStandstilltime")]
        [Description("lblStandstilltimein1secondsteps0inactive0429s32bit100ns")]
        [CommonDAVFramework.Attributes.Unit("unit_second", "false")]
        [RangeValidator(Min = "1", Max = "429")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public ushort Standstilltime
        {
            // The validator allows 1 to 429 s. The default is 10.
            get
            {
                return _StandStillTime;
            }
            set
            {
                _StandStillTime = value;
                RaisePropertyChanged(nameof(Standstilltime));
            }
        }


        // unit=r/r
        //Angezeigt als Device channel N.21
        [Order(160)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblTransmissionratio")]
        [Description("lbl1_Pro_10000Transmissionratio1100000000000110000000")]
        [CommonDAVFramework.Attributes.DecimalPlaces("4")]
        [RangeValidator(Min = "0.0001", Max = "10000")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        [CommonDAVFramework.Attributes.Visible("!TransmissionRatioVisible")]
        public double Transmissionratio
        {
            // The value is editable with four decimal places from 0.0001 to 10000. The
            // TransmissionRatioVisible override controls its visibility.
            get
            {
                return _TransmissionRatio;
            }
            set
            {
                _TransmissionRatio = value;
                RaisePropertyChanged(nameof(Transmissionratio));
            }
        }


        //Angezeigt als Device channel N.22
        [Order(180)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblPreferredrotationdirection")]
        [Description("lblPreferreddirectionofrotation0invert1normal")]
        [RangeValidator(Min = "0", Max = "1")]//WorkmodeSelect
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public WorkmodeSelect Prefrotdirection
        {
            // InitSettings and ResetPropertyDefaults reset this to NORMAL.
            get
            {
                return _PrefRotDirection;
            }
            set
            {
                _PrefRotDirection = value;
                RaisePropertyChanged(nameof(Prefrotdirection));
            }
        }


        //Angezeigt als Device channel N.23
        // Diese Funktion ist unterstützt aber nicht implementiert. !!!!!!!!!
        [Order(190)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblResetrotationdirection")]
        [Description("lblRotationaldirectionlevelafterreset0low1high")]
        [RangeValidator(Min = "0", Max = "1")]//ResetRotationLevelSelect
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public ResetRotationLevelSelect Resrotdirection
        {
            // InitSettings and ResetPropertyDefaults reset this to LOW.
            get
            {
                return _ResRotDirection;
            }
            set
            {
                _ResRotDirection = value;
                RaisePropertyChanged(nameof(Resrotdirection));
            }
        }


        //Angezeigt als Device channel N.26
        [Order(200)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblPulseoutactive")]
        [Description("lblImpulseoutput0inactive1active")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public bool Pulseoutactiv
        {
            // The value is stored as a byte, 0 for inactive and 1 for active.
            get
            {
                return ((bool)(StandartConversion.Convert<bool>(_PulseOutActiv)));
            }
            set
            {
                _PulseOutActiv = StandartConversion.Convert<byte>(value);
                RaisePropertyChanged(nameof(Pulseoutactiv));
            }
        }

        [Order(205)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblAdvancedSynchronization")]
        [Description("AdvancedSynchronization")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")] 
        public bool ActivateAdvancedSynchronization
        {
            // Both sync-pulse cross-checks read this flag. Unlike the teeth, pulse function and
            // pulse inverse setters, this setter runs no check.
            get
            {
                return _activateAdvancedSynchronization;
            }
            set
            {
                _activateAdvancedSynchronization = value;
                RaisePropertyChanged(nameof(ActivateAdvancedSynchronization));
            }
        }


        //Angezeigt als Device channel N.27
        [Order(210)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblPulseoutfunction")]
        [Description("lblImpulseoutputfunction0nxperrpm11xperrpm")]
        [CommonDAVFramework.Attributes.ValidValueValidator(TheRegex = "^[01]$")]//ImpulseOutputSelect
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public ImpulseOutputSelect Pulseoutfunction
        {
            get
            {
                return _PulseOutFunction;
            }
            set
            {
                _PulseOutFunction = value;
                RaisePropertyChanged(nameof(Pulseoutfunction));
                CheckIfSyncPulseIsActive();

            }
        }


        //Angezeigt als Device channel N.28
        // Schwinagnsstärke der Welle, um die geforderte Messzeit von 20ms zu erhalten
        [Order(220)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblPeakvalueactive")]
        [Description("lblSpeedpeakvaluestorage0inactive1active")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        [CommonDAVFramework.Attributes.Visible(false)]
        public bool Peakvalueactiv
        {
            // The getter always returns true, and the property has no setter.
            get => true; //Only DAVIS v2 compatible functionality exists (untested) - there cannot be a 'no peak value storage' option
        }


        //Angezeigt als Device channel N.33h
        // unit=rpm/1000
        [Order(230)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblPulseoutinverse")]
        [Description("lblPulseoutput0normal1inverse")]
        [RangeValidator(Min = "0", Max = "1")]//WorkmodeSelect
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public WorkmodeSelect Pulseoutinvers
        {
            // INVERSE together with ActivateAdvancedSynchronization is reported by
            // CheckIfSyncPulseIsActive2.
            get
            {
                return _PulseOutInvers;
            }
            set
            {
                _PulseOutInvers = value;
                RaisePropertyChanged(nameof(Pulseoutinvers));
                CheckIfSyncPulseIsActive();
            }
        }


        //Angezeigt als Device channel N.11
        [Order(30)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblGlitchsuppression")]
        [Description("lblGlitchsuppression0off1on")]
        [CommonDAVFramework.Attributes.Active("!ChannelNotOff")]
        [CommonDAVFramework.Attributes.Visible("!IsRedundantChannel1")]
        public bool Glitchsuppression
        {
            // The value is stored as a byte. When on, Symmetry and Maximumspeed become editable.
            get
            {
                return ((bool)(StandartConversion.Convert<bool>(_GlitchSuppression)));
            }
            set
            {
                _GlitchSuppression = StandartConversion.Convert<byte>(value);
                RaisePropertyChanged(nameof(Glitchsuppression));
            }
        }

        [Order(235)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblMinRangeSpeed")]
        [Description("lblMinRangeSpeedDesc")]
        [CommonDAVFramework.Attributes.Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "0", Max = "999999")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActiveRedundant")]
        public double MinRangeSpeed
        {
            // This range minimum reaches the speed source at the next UpdateRanges call.
            get => _MinRangeSpeed;
            set
            {
                _MinRangeSpeed = value;
                RaisePropertyChanged(nameof(MinRangeSpeed));
            }
        }

        [Order(235)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblMaxRangeSpeed")]
        [Description("lblMaxRangeSpeedDesc")]
        [CommonDAVFramework.Attributes.Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "0", Max = "999999")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActiveRedundant")]
        public double MaxRangeSpeed
        {
            // UpdateRanges pushes a change straight into the speed source's RangeMax.
            get => _MaxRangeSpeed;
            set
            {
                _MaxRangeSpeed = value;
                RaisePropertyChanged(nameof(MaxRangeSpeed));
                UpdateRanges();
            }
        }

        [Order(236)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblMinRangeAcc")]
        [Description("lblMinRangeAccDesc")]
        [CommonDAVFramework.Attributes.Unit("unit_rotations_per_minute_per_second", "false")]
        [RangeValidator(Min = "-1000000", Max = "1000000")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActiveRedundant")]
        public double MinRangeAcc
        {
            // The acceleration minimum is pushed to the acc source at once. CheckAccRangeSettings
            // rejects values that are not below MaxRangeAcc.
            get => _MinRangeAcc;
            set
            {
                _MinRangeAcc = value;
                RaisePropertyChanged(nameof(MinRangeAcc));
                UpdateRanges();
            }
        }

        [Order(237)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblMaxRangeAcc")]
        [Description("lblMaxRangeAccDesc")]
        [CommonDAVFramework.Attributes.Unit("unit_rotations_per_minute_per_second", "false")]
        [RangeValidator(Min = "-1000000", Max = "1000000")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActiveRedundant")]
        public double MaxRangeAcc
        {
            // The acceleration maximum must exceed MinRangeAcc while custom settings are active.
            get => _MaxRangeAcc;
            set
            {
                _MaxRangeAcc = value;
                RaisePropertyChanged(nameof(MaxRangeAcc));
                UpdateRanges();
            }
        }

        //Angezeigt als Device channel N.13
        [Order(240)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblTestvalueenabled")]
        [Description("lblTestvalueenableddesc")]
        [CommonDAVFramework.Attributes.Active("!CustomSettingsActive")]
        public bool Testvalue_Enabled
        {
            // This controls the bypass enable on write, the TestValueActive editor gate, and the
            // test-value status flag and notification in metadata.
            get
            {
                return _testValue_Enabled;
            }
            set
            {
                _testValue_Enabled = value;
                RaisePropertyChanged(nameof(Testvalue_Enabled));
            }
        }

        //Angezeigt als Device channel N.13
        [Order(250)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblTestvaluetarget")]
        [Description("lblTestvaluetargetdesc")]
        [CommonDAVFramework.Attributes.Active("!TestValueActive")]
        public TestvalueSourceSelect Testvaluesourceselect
        {
            // The target picks which wrapper gets the bypass on write, and it sets the test
            // value's unit and range through GetTargetUnit, GetMinRangeTest and GetMaxRangeTest.
            get
            {
                return _testValueSourceSelect;
            }
            set
            {
                _testValueSourceSelect = value;
                RaisePropertyChanged(nameof(Testvaluesourceselect));
            }
        }

        //Angezeigt als Device channel N.17
        [Order(260)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblTestvalue")]
        [Description("lblTestvaluedesc")]
        [RangeValidator(Min = "!GetMinRangeTest", Max = "!GetMaxRangeTest")]
        [DecimalPlaces("3")]
        [CommonDAVFramework.Attributes.Unit("!GetTargetUnit", "false")]
        [CommonDAVFramework.Attributes.Active("!TestValueActive")]
        public double Testvalue
        {
            // The three decimal places match the write-side scaling by 1000, so every allowed
            // value maps to a whole int.
            get
            {
                return _testValue;
            }
            set
            {
                _testValue = value;
                RaisePropertyChanged(nameof(Testvalue));
            }
        }

        //Angezeigt als Device channel N.16

        // 0 turns off a timeout so value of 0 means that no timeout will be used
        // unit = second
        [Order(270)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblTimeoutvalue")]
        [Description("lblTimeoutdesc")]
        [RangeValidator(Min = "0", Max = "3600")]
        [CommonDAVFramework.Attributes.Unit("unit_second", "false")]
        [CommonDAVFramework.Attributes.Active("!TestValueActive")]
        public int Timeout
        {
            // The validator allows 0 to 3600 s. The value is handed to both wrappers unchanged.
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
                RaisePropertyChanged(nameof(Timeout));
            }
        }

        [Order(280)]
        [CommonDAVFramework.Attributes.Group("Measurement_O")]
        [DisplayName("lblTestvaluetocurrentoutenabled")]
        [Description("lblTestvaluetocurrentoutenableddesc")]
        [CommonDAVFramework.Attributes.Active("!TestValueActive")]
        public bool TestvalueToCurrentOut_Enabled
        {
            // This is saved in BasisInfo and exposed through TestValueToCurrentOutEnabled.
            get
            {
                return _testValueToCurrentOut_Enabled;
            }
            set
            {
                _testValueToCurrentOut_Enabled = value;
                RaisePropertyChanged(nameof(TestvalueToCurrentOut_Enabled));
            }
        }

        [Order(10)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblMeasuremode")]
        [CommonDAVFramework.Attributes.Active("!SimpleChannelNotOff")]
        [CommonDAVFramework.Attributes.Visible(false)]
        [CommonDAVFramework.Attributes.Important(true)]
        public MeasureModeSelect OverviewLine1
        {
            // This read-only copy of Measuremode is marked Important and hidden in the editor. Its
            // Active expression uses SimpleChannelNotOff.
            get
            {
                return Measuremode;
            }
        }


        [Order(20)]
        [CommonDAVFramework.Attributes.Group("Measurement")]
        [DisplayName("lblMaximumspeed")]
        [CommonDAVFramework.Attributes.Unit("unit_rotations_per_minute", "false")]
        [CommonDAVFramework.Attributes.Active("!SimpleChannelNotOff")]
        [CommonDAVFramework.Attributes.Visible(false)]
        [CommonDAVFramework.Attributes.Important(true)]
        public int OverviewLine2
        {
            get
            {
                // This read-only copy of Maximumspeed is shown in the overview with the rpm unit.
                return Maximumspeed;
            }
        }

        #endregion

        #region Active helper
        private bool TriggerLimitActive
        {
            get
            {
                // The trigger thresholds and offset tracking are editable only in static mode on
                // an active channel. CheckInputRangeSetting checks them under the same condition.
                return Inputmode == InputModeSelect.STATIC && !ChannelOff;
            }
        }

        private bool SymmetryActive
        {
            // Symmetry is editable only with glitch suppression on, the channel active and not the
            // redundant channel 2.
            get { return (Glitchsuppression && !ChannelOff && !IsRedundantChannel2); }
        }

        private bool MaximumSpeedActive
        {
            // For example, ONCE_PER_ROTATION with glitch suppression off leaves Maximumspeed
            // read-only. Switching either condition makes it editable.
            get { return ((Measuremode == MeasureModeSelect.N_PER_ROTATION_VARIABLE || Glitchsuppression) && !ChannelOff && !IsRedundantChannel2); }
        }


        protected bool CustomSettingsActive
        {
            // This gates every Measurement_O setting. It is true only for an active channel whose
            // custom flag was stored as true, excluding redundant channel 2.
            get { return (!ChannelOff && GetCustomSettings(MEASUREMENT_GROUP) && !IsRedundantChannel2); } //IsRedundantChannel2 is always false for > 1.10.0
        }

        protected bool CustomSettingsActiveRedundant
        {
            // On redundant channel 1, IsNotRedundant and IsRedundantChannel2 are both false, so
            // the result follows CustomSettingsActive.
            get {  return CustomSettingsActive && (IsNotRedundant || (!IsNotRedundant && !IsRedundantChannel2)); } //Only visible in editor for non redundant or channel 1 visible
        }

        private bool TestValueActive
        {
            // The test target, value, timeout and current-out fields are editable only when the
            // test value itself is enabled.
            get { return !ChannelOff && GetCustomSettings(MEASUREMENT_GROUP) && Testvalue_Enabled && !IsRedundantChannel2; }
        }

        public bool IsNotRedundant 
        { 
            get => _IsNotRedundant;
            set
            {
                _IsNotRedundant = value;
                RaisePropertyChanged(nameof(IsNotRedundant));
            }
        }
        public bool SimpleChannelNotOff
        {
            // This ignores redundancy, so the overview lines stay active on redundant channel 2.
            get => !ChannelOff;
        }
        public bool ChannelNotOff
        {
            // Redundant channel 2 counts as not active, which greys out its editable fields.
            get => !ChannelOff && !IsRedundantChannel2;
        }

        public bool IsRedundantChannel1
        {
            // This is true for every non-redundant channel. On a redundant profile it is true only
            // for channel 1.
            get => IsNotRedundant || (IsRedundant && ChannelNo == 1);
        }

        public bool IsRedundant
        {
            // This is the plain negation of IsNotRedundant, used where the redundant case reads
            // more naturally.
            get => !IsNotRedundant;
        }

        public bool IsRedundantChannel2
        {
            // On a redundant profile, channel 2 is hidden and greyed out through this flag.
            get => IsRedundant && ChannelNo == 2;
        }

        #endregion

        /// <summary>
        /// The Unit attribute of Testvalue refers to this method. For a target other than speed or
        /// acceleration it returns an empty unit.
        /// </summary>
        private string GetTargetUnit()
        {
            if (Testvaluesourceselect == TestvalueSourceSelect.SPEED)
            {
                return speed.UnitId;
            }

            if (Testvaluesourceselect == TestvalueSourceSelect.ACCELERATION)
            {
                return acc.UnitId;
            }

            return "";
        }

        /// <summary>
        /// The string comes from float.ToString with the current culture, so the Hall case yields
        /// "0" and the other case "-25".
        /// </summary>
        protected virtual string MinThrLimit()
        {
            if (isHallSensor())
            {
                return 0f.ToString();
            }


            // The threshold limits are returned as strings for the RangeValidator. A Hall sensor
            // allows 0 to 25 V, and other sensors allow -25 to 0 V.
            return (-25f).ToString();
        }

        protected virtual string MaxThrLimit()
        {
            if (isHallSensor())
            {
                return 25f.ToString();
            }

            return (0f).ToString();
        }

        /// <summary>
        /// A speed test value cannot be negative. Every other target allows down to -1000000.
        /// </summary>
        public double GetMinRangeTest
        {
            get
            {
                if (Testvaluesourceselect == TestvalueSourceSelect.SPEED)
                {
                    return 0;
                }
                else
                {
                    return -1000000;
                }

            }
        }

        public double GetMaxRangeTest
        {
            get
            {
                if (Testvaluesourceselect == TestvalueSourceSelect.SPEED)
                {
                    // The speed test range is 0 to 999999.999 rpm. Acceleration allows plus or
                    // minus 1000000.
                    return 999999.999;
                }
                else
                {
                    return 1000000;
                }
            }
        }

        /// <summary>
        /// Derived classes override this to hide the transmission ratio field.
        /// </summary>
        protected virtual bool TransmissionRatioVisible => true;

        #region CheckMethods
        //CrossCheck
        [CommonDAVFramework.Attributes.CrossCheckMethod()]
        public CheckResult CheckInputRangeSetting()
        {
            // This returns null when the settings pass. Dynamic mode skips the check, so for
            // example Up -15 and Lo -15 are only rejected in static mode.
            CheckResult checkResult = null;

            if (TriggerLimitActive)
            {
                if (Up_Tr_Thr_Limit <= Lo_Tr_Thr_Limit)
                {
                    var bigSensText = PropertyHelper.GetDisplayName(() => Up_Tr_Thr_Limit, "CommonProfileModule");
                    var lowSensText = PropertyHelper.GetDisplayName(() => Lo_Tr_Thr_Limit, "CommonProfileModule");
                    checkResult = new CheckResult()
                    {
                        Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), bigSensText, lowSensText),
                        PropertyInfos = { PropertyHelper.GetProperty(() => Up_Tr_Thr_Limit), PropertyHelper.GetProperty(() => Lo_Tr_Thr_Limit) }
                    };
                }
            }
            return checkResult;
        }


        [CommonDAVFramework.Attributes.CrossCheckMethod()]
        public CheckResult CheckFrequency()
        {
            // With the defaults, 20000 rpm and 60 teeth give c1 20000 and Symmetry 50 gives c2
            // 20000, which passes both modes. Symmetry 40 gives c2 25000, which fails static mode
            // but passes dynamic mode.
            CheckResult checkResult = null;

            // The checks run in order and the first failure is returned. The symmetry checks only
            // apply once c1 is within 20000.
            double c1 = calcToothFrequency();
            if (c1 > 20000)
            {
                checkResult = new CheckResult()
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblSampleFreqTooHighC1", "CommonProfileModule")),
                    PropertyInfos = { PropertyHelper.GetProperty(() => Maximumspeed), PropertyHelper.GetProperty(() => Numberofteeth) }
                };
                return checkResult;
            }

            // c2 is zero when Symmetry is zero, so neither symmetry limit triggers in that case.
            double c2 = calcShortPulseFrequency(c1);

            // The static input mode allows half the c2 frequency of the dynamic mode: 20000
            // against 40000.
            if (Inputmode == InputModeSelect.STATIC && c2 > 20000)
            {
                checkResult = new CheckResult()
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblSymmetryTooLowC2Static", "CommonProfileModule")),
                    PropertyInfos = { PropertyHelper.GetProperty(() => Symmetry) }
                };
                return checkResult;
            }

            // For example, c1 20000 with Symmetry 20 gives c2 50000, which fails, and the message
            // suggests calcSymmetry = 25. Indeed 20000 * 50 / 25 = 40000 passes.
            if (Inputmode == InputModeSelect.DYNAMIC && c2 > 40000)
            {
                checkResult = new CheckResult()
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblSymmetryTooLowC2Dynamic", "CommonProfileModule"), calcSymmetry(c1)),
                    PropertyInfos = { PropertyHelper.GetProperty(() => Symmetry) }
                };
                return checkResult;
            }

            return checkResult;
        }


        [CommonDAVFramework.Attributes.CrossCheckMethod()]
        public CheckResult CheckAccRangeSettings()
        {
            // Equal acceleration bounds fail, and the check only runs while custom settings are
            // active.
            CheckResult checkResult = null;

            if (CustomSettingsActive && MaxRangeAcc <= MinRangeAcc)
            {
                var maxRangeAccText = PropertyHelper.GetDisplayName(() => MaxRangeAcc, "CommonProfileModule");
                var minRangeAccText = PropertyHelper.GetDisplayName(() => MinRangeAcc, "CommonProfileModule");
                checkResult = new CheckResult()
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxRangeAccText, minRangeAccText),
                    PropertyInfos = { PropertyHelper.GetProperty(() => MaxRangeAcc), PropertyHelper.GetProperty(() => MinRangeAcc) }
                };
            }

            return checkResult;
        }

        [CommonDAVFramework.Attributes.CrossCheckMethod()]
        public CheckResult CheckSpeedRangeSettings()
        {
            // The speed check applies only while custom settings are active, so a channel with
            // custom settings off never reports range errors.
            CheckResult checkResult = null;

            // Equal minimum and maximum speed ranges pass, while the acceleration check rejects
            // equal values.
            if (CustomSettingsActive && MaxRangeSpeed < MinRangeSpeed)
            {
                var maxRangeSpeedText = PropertyHelper.GetDisplayName(() => MaxRangeSpeed, "CommonProfileModule");
                var minRangeSpeedText = PropertyHelper.GetDisplayName(() => MinRangeSpeed, "CommonProfileModule");
                checkResult = new CheckResult()
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "CommonProfileModule"), maxRangeSpeedText, minRangeSpeedText),
                    PropertyInfos = { PropertyHelper.GetProperty(() => MaxRangeSpeed), PropertyHelper.GetProperty(() => MinRangeSpeed) }
                };
            }

            return checkResult;
        }

        [CommonDAVFramework.Attributes.CrossCheckMethod()]
        public CheckResult CheckIfSyncPulseIsActive()
        {
            // The teeth, pulse function and pulse inverse setters call this check. With a single
            // tooth the conflict never arises.
            CheckResult checkResult = null;

            // Advanced synchronization conflicts with a once-per-revolution pulse output whenever
            // there is more than one tooth.
            if (ActivateAdvancedSynchronization &&
                Numberofteeth > 1 &&
                Pulseoutfunction == ImpulseOutputSelect.ONCE_PER_ROTATION)
            {
                checkResult = new CheckResult()
                {
                    Message = PropertyHelper.GetLocalizedString("msgSyncPulseConfilict1", "CommonProfileModule"),
                    PropertyInfos = { PropertyHelper.GetProperty(() => Numberofteeth),
                                      PropertyHelper.GetProperty(() => Pulseoutfunction),
                                      PropertyHelper.GetProperty(() => ActivateAdvancedSynchronization)}
                };
            }

            return checkResult;
        }

        [CommonDAVFramework.Attributes.CrossCheckMethod()]
        public CheckResult CheckIfSyncPulseIsActive2()
        {
            // This is independent of the first sync check, so both can report at the same time.
            CheckResult checkResult = null;

            if (ActivateAdvancedSynchronization &&
                Pulseoutinvers == WorkmodeSelect.INVERSE)
            {
                var advancedSynchronizationText = PropertyHelper.GetDisplayName(() => ActivateAdvancedSynchronization, "CommonProfileModule");
                var pulseoutinversText = PropertyHelper.GetDisplayName(() => Pulseoutinvers, "CommonProfileModule");

                checkResult = new CheckResult()
                {
                    Message = PropertyHelper.GetLocalizedString("msgSyncPulseConfilict2", "CommonProfileModule"),
                    PropertyInfos = { PropertyHelper.GetProperty(() => ActivateAdvancedSynchronization),
                                      PropertyHelper.GetProperty(() => Pulseoutinvers) }
                };
            }

            return checkResult;
        }

        /// <summary>
        /// With zero teeth the frequency is 0, so the c1 limit passes and c2 becomes 0 too.
        /// </summary>
        private double calcToothFrequency()
        {
            if (Numberofteeth != 0)
            {
                // This is the tooth frequency in teeth per second. With the defaults, 20000 rpm /
                // 60 * 60 teeth = 20000, which sits exactly at the CheckFrequency limit; one more
                // rpm or tooth is rejected.
                return ((double)Maximumspeed / 60) * Numberofteeth;  //unit:tooth/s;max 1000
            }

            return 0;
        }

        /// <summary>
        /// The result is c1 scaled by 50 / Symmetry, so only Symmetry 50 leaves c1 unchanged.
        /// </summary>
        private double calcShortPulseFrequency(double c1)
        {
            if (Symmetry != 0)
            {
                // The frequency scales up as symmetry drops below 50 %. For example, c1 = 10000 at
                // Symmetry 10 gives 50000, which fails in both input modes. A Symmetry of 0
                // returns 0, so the check passes instead of dividing by zero.
                return c1 * 50 / Symmetry; //unit:tooth/s;min 1
            }

            return 0;
        }

        /// <summary>
        /// The expression simplifies to c1 * 50 / 40000, rounded up. For example, c1 20000 gives
        /// 25.
        /// </summary>
        private int calcSymmetry(double c1)
        {
            // This is the smallest Symmetry that keeps c1 * 50 / Symmetry at or below 40000,
            // rounded up to a whole percent. It is only called after c1 > 0 has produced c2 >
            // 40000, so c1 is never zero here.
            return (int)Math.Ceiling(1 / ((40000 / c1) / 50));
        }
        #endregion

        //Interface Implementation
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            // This is null until WriteToContainer has run. The logic-block source is assigned only
            // inside the Hall-with-load-resistor branch.
            get
            {
                // The source follows the current sensor state, so it can point at a logic block
                // that has not been written yet for this container.
                if(CheckChannelOKInStandstill())
                {
                    return _LogicBlock_NokValue_BlockDataSource;
                }
                else
                {
                    return _statusManager_NokValue_BlockDataSource;
                }
            }
        }

        /// <summary>
        /// The status manager address exists from construction. The logic-block address exists only
        /// after a write or read on the Hall path.
        /// </summary>
        public BlockAddress MeasurementNotOkSource
        {
            get
            {
                if (CheckChannelOKInStandstill())
                {
                    return _ba_LogicBlockChNotOk;
                }
                else
                {
                    return _ba_StatusManager_NokValue;
                }
            }
        }

        /// <summary>
        /// This mirrors MeasurementNotOkSource with the delayed addresses.
        /// </summary>
        public BlockAddress MeasurementDelayedNotOkSource
        {
            get
            {
                if (CheckChannelOKInStandstill())
                {
                    return _ba_LogicBlockDelayedChNotOk;
                }
                else
                {
                    return _ba_StatusManager_DelayedNokValue;
                }
            }
        }

        /// <summary>
        /// The ok source is the second output of the AND block on the Hall path, otherwise the
        /// status manager ok value.
        /// </summary>
        public BlockAddress MeasurementOkSource
        {
            get
            {
                if (CheckChannelOKInStandstill())
                {
                    return _ba_LogicBlockChOk;
                }
                else
                {
                    return _ba_StatusManager_OkValue;
                }
            }
        }

        /// <summary>
        /// This mirrors MeasurementOkSource with the delayed addresses.
        /// </summary>
        public BlockAddress MeasurementDelayedOkSource
        {
            get
            {
                if (CheckChannelOKInStandstill())
                {
                    return _ba_LogicBlockDelayedChOk;
                }
                else
                {
                    return _ba_StatusManager_DelayedOkValue;
                }
            }
        }

        /// <summary>
        /// The base class never provides an additional ok source.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// ChannelNo is inserted into the localized "lblSpeedCh" format, so channel 2 fills its {0}
        /// with 2.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return string.Format(this.i18nManager.GetResourceDictionary("CommonProfileModule")["lblSpeedCh"] as string, ChannelNo);
            }
        }

        /// <summary>
        /// The name is looked up through MeasurementKey, so redundant profiles show a different
        /// label.
        /// </summary>
        public string MeasurementDisplayName
        {
            get
            {
                return this.i18nManager.GetResourceDictionary("CommonProfileModule")[MeasurementKey] as string;
            }
        }

        /// <summary>
        /// The key switches with IsNotRedundant and also feeds the capturable channel info.
        /// </summary>
        public string MeasurementKey
        {
            get
            {
                if (IsNotRedundant)
                {
                    return "lblSpeed";
                }
                else
                {
                    return "lblSpeedProfileRedundant";
                }
            }
        }

        /// <summary>
        /// For example, channel 2 gives "Ch 2".
        /// </summary>
        public string Name => "Ch " + ChannelNo;

        /// <summary>
        /// InitScalarSources fills this public list once in the constructor. ScalarSources exposes
        /// it as an enumerable.
        /// </summary>
        public List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        public IEnumerable<AbstractScalarSource> ScalarSources => _scalarSources;



        /// <summary>
        /// This holds flags keyed by group name. Only MEASUREMENT_GROUP is stored through
        /// SetCustomSettings in this class.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        /// <summary>
        /// This resets the defaults whatever group name is passed.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            ResetPropertyDefaults();
        }

        /// <summary>
        /// Redundant channel 2 reports no custom settings. Every other channel reports that it has
        /// them.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return !IsRedundantChannel2;
        }

        public bool GetCustomSettings(string groupName)
        {
            // If no value was ever stored for the group, this returns false even for redundant
            // channel 2. Once a value is stored, channel 2 always reports true.
            return _customSettings.ContainsKey(groupName) && (_customSettings[groupName] || IsRedundantChannel2);
        }

        /// <summary>
        /// Storing a value makes GetCustomSettings answer from the dictionary from then on.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty property name refreshes every binding, because the Active and Visible
            // expressions depend on this flag.
            RaisePropertyChanged("");
        }

        /// <summary>
        /// These expose the test settings through the implemented interfaces without the editor
        /// attributes.
        /// </summary>
        public bool TestValueEnabled => Testvalue_Enabled;
        public bool TestValueToCurrentOutEnabled => TestvalueToCurrentOut_Enabled;

        /// <summary>
        /// Value ids follow InitBlockAddresses. For example, 10 returns the standstill address and
        /// 12 the gap warning address.
        /// </summary>
        public BlockAddress GetDatasource(int valueId)
        {
            // A scalar source with this value id must exist; otherwise FirstOrDefault returns null
            // before .Source is read.
            return ScalarSources.FirstOrDefault(s => s.Source.Valueid == valueId).Source;
        }

        private ChannelEnum _measureChannel;

        /// <summary>
        /// Config group creation reads this once, so the group keeps the value from that moment.
        /// </summary>
        public ChannelEnum MeasureChannel
        {
            get
            {
                if (IsNotRedundant)
                {
                    return _measureChannel;
                }
                else
                {
                    // Redundant profiles report the fixed channel value 100 instead of the channel
                    // number.
                    return (ChannelEnum)100;
                }
            }
        }


        /// <summary>
        /// This reuses ChannelNotOff, so redundant channel 2 counts as inactive here.
        /// </summary>
        public bool ChannelsActive => ChannelNotOff;

        /// <summary>
        /// The list is either empty or holds only this channel's number.
        /// </summary>
        public IEnumerable<byte> InactiveChannels
        {
            get
            {
                List<byte> inactiveChannels = new List<byte>();

                if (ChannelOff)
                {
                    inactiveChannels.Add(ChannelNo);
                }

                return inactiveChannels;
            }
        }

        /// <summary>
        /// The key is paired with ParamsList, which supplies ChannelNo as its only parameter.
        /// </summary>
        public string I18NKey => "lblDout_X_Ch_Y";


        public IEnumerable<object> ParamsList => new List<object> { ChannelNo };

        /// <summary>
        /// The default true puts the BYPASS bit into both not-ok masks and moves the protection
        /// flag onto the COK head flag. WriteMetadataToContainer also stores this value in the
        /// metadata.
        /// </summary>
        private bool _bypassAffectsCok = true;
        public bool BypassAffectsCok
        {
            get
            {
                return _bypassAffectsCok;
            }
            set
            {
                _bypassAffectsCok = value;
                RaisePropertyChanged(nameof(BypassAffectsCok));
            }
        }
    }
}
