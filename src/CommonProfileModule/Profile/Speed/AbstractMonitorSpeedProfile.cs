/*
 * Builds and persists the configuration of a two-channel speed monitor. The constructor creates
 * the child view models in a fixed order and calls abstract hooks in between: basic settings, two
 * sensor inputs, then measurements, data sources and current outputs from the subclass, then
 * digital inputs and outputs. WriteToContainer and ReadFromContainer pass through the same models.
 * They map each model onto addressed blocks of an AtgContainer and onto BSON status metadata.
 * Reading first checks the stored profile name, version, application type and output valid time,
 * and throws on a mismatch. Each child's HasChanges notification is raised again as the profile's
 * own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using CommonDeviceInterface.Profile;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Properties;
using CommonUIInterface.DateAndTime;
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonProfileModule.Profile.OPCData;
using GenericUIModule;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;
using WendyProfileModule.Common;
using WendyProfileModule.BasicMetaData;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using System.ComponentModel;
using CommonUIInterface.I18n;
using System.Diagnostics;
using CommonServiceLocator;

namespace CommonProfileModule.Profile.Speed
{
    /// <summary>
    /// Base for speed profiles. Subclasses supply both speed measurements and the first current
    /// output, may supply a second one, and fill DataSources. All of this must happen in the
    /// construction hooks, because the base constructor uses these objects right after the hooks
    /// return.
    /// </summary>
    [I18N("CommonProfileModule")]
    public abstract class AbstractMonitorSpeedProfile : AbstractWendyConfigProfile
    {
        /// <summary>
        /// One logger for the whole class, named after the declaring type. The Debug enter/leave
        /// traces below are only built when debug logging is on.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger
        (MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// WriteDigitalOutputToContainer uses this address as the low-priority data source of both
        /// channel LEDs. It lies in block (4, 1), the same block WriteStatusManagerToContainer
        /// fills.
        /// </summary>
        public static BlockAddress BA_TemperaturAlarm =
            new BlockAddress((byte)4, (byte)1, (short)32);

        /// <summary>
        /// These status indexes are 1-based. WriteBypassStatusToContainer subtracts 1 to index
        /// Internalstate. InitBlockAddresses adds 16 to the bypass index to get its element offset,
        /// so 3 becomes 19.
        /// </summary>
        public static short IDX_STATUS_CH1 = 1;
        public static short IDX_STATUS_CH2 = 2;
        public static short IDX_STATUS_BYPASS = 3;
        public static short IDX_STATUS_DIFF_CH1_CH2 = 4;
        public static short IDX_STATUS_SENS_ERROR = 5;
        public static short IDX_STATUS_SENS_DELAYED_ERROR = 6;
        public static short IDX_STATUS_DELAYED_CH_OFFSET = 6;

        /// <summary>
        /// Subclasses fill this list in AddDataSources. The constructor then hands it to
        /// CreateSpeedDigitalOutViewModel, so it must be filled before that call.
        /// </summary>
        protected List<IScalarMeasurement> DataSources = new List<IScalarMeasurement>();

        public WendyMonitorBasicViewModel BasicSetting
        {
            get { return _basicModel; }
        }

        public SensorInputViewModel Input1
        {
            get { return _input1; }
        }

        public SensorInputViewModel Input2
        {
            get { return _input2; }
        }

        public SpeedDigitalInViewModel DigitalInPins
        {
            get { return _digitalInPins; }
        }

        /// <summary>
        /// The setter is protected so that CreateMeasurement can assign it. It must be non-null
        /// once the hook returns, because the constructor subscribes to it right away.
        /// </summary>
        public AbstractSpeedMeasurementViewModel Measurement1
        {
            get { return _measurement1; }
            protected set { _measurement1 = value; }
        }

        public AbstractSpeedMeasurementViewModel Measurement2
        {
            get { return _measurement2; }
            protected set { _measurement2 = value; }
        }

        /// <summary>
        /// Measurement1_PropertyChanged writes through this property, so CreateCurrentOutput has to
        /// set it.
        /// </summary>
        public AnalogOutputViewModel CurrentOut1
        {
            get { return _currentOut1; }
            protected set { _currentOut1 = value; }
        }

        /// <summary>
        /// May stay null. Every use in this class checks for null first, so a profile can run
        /// without a second current output.
        /// </summary>
        public AnalogOutputViewModel CurrentOut2
        {
            get { return _currentOut2; }
            protected set { _currentOut2 = value; }
        }

        public SpeedDigitalOutViewModel DigitalOutPins
        {
            get { return _digitalOutPins; }
            protected set { _digitalOutPins = value; }
        }

        /// <summary>
        /// The base filter ignores chNo and accepts eddy-current and Hall sensors on both channels.
        /// The constructor calls it once per channel, so an override runs before the subclass's own
        /// constructor body.
        /// </summary>
        public virtual Func<SensorComponent, bool> GetSensorFilter(int chNo)
        {
            Func<SensorComponent, bool> filter = x => (x is AbstractEddyCurrentSensor || x is HallSensor);
            return filter;
        }

        /// <summary>
        /// Only Hall sensors get the lower-limit check. The constructor passes no upper-limit
        /// check, so that stays null for both inputs.
        /// </summary>
        public virtual Func<SensorComponent, bool> GetCheckLowerSensorLimitEnabled()
        {
            Func<SensorComponent, bool> CheckLowerSensorLimitEnabled =
                x => (x is HallSensor);
            return CheckLowerSensorLimitEnabled;
        }

        /// <summary>
        /// Holds a clone of the config most recently passed to ReadFromContainer, taken before any
        /// block is read.
        /// </summary>
        private AbstractWendyConfig orgCfg;

        /// <summary>
        /// Written into the Header block on save and required on load. Any other stored value makes
        /// ReadFromContainer throw ProfileConstandException.
        /// </summary>
        private const int APPLICATION_TYPE_SPEED = 2;
        private const int OUTPUT_VALID_TIME = 5;

        private WendyOverviewModel _overviewModel;
        private WendyMonitorBasicViewModel _basicModel;

        /// <summary>
        /// Optional. WriteMeasurementToContainer writes it only when a subclass has set it.
        /// </summary>
        protected DiffScalarMeasurement diff;
        protected RotationalDirectionBinaryMeasurement rotdir;

        private SensorInputViewModel _input1;
        private SensorInputViewModel _input2;

        private SpeedDigitalInViewModel _digitalInPins;

        private AbstractSpeedMeasurementViewModel _measurement1;
        private AbstractSpeedMeasurementViewModel _measurement2;

        private AnalogOutputViewModel _currentOut1;
        private AnalogOutputViewModel _currentOut2;

        private SpeedDigitalOutViewModel _digitalOutPins;


        /// <summary>
        /// All of these addresses are assigned in InitBlockAddresses, which runs near the end of
        /// the constructor. They are read only by the write and read methods.
        /// </summary>
        protected BlockAddress _ba_BasisInfo;
        protected BlockAddress _ba_Header;
        protected BlockAddress _ba_systemState;
        protected BlockAddress[] _ba_Measurement;
        protected BlockAddress _ba_Led1;
        protected BlockAddress _ba_Led2;
        protected BlockAddress _ba_Led3;
        protected BlockAddress _ba_Led4;
        protected BlockAddress _ba_DigitalOut3;
        protected BlockAddress _ba_DigitalOut6;

        /// <summary>
        /// Holds one address per channel, at index channel minus one. Subclasses use them when
        /// handling data-log requests.
        /// </summary>
        protected BlockAddress[] _ba_DataLogReq;
        /// <summary>
        /// This field is static but is reassigned by every instance's InitBlockAddresses. All
        /// instances share the last value, which is always (4, 1, 19).
        /// </summary>
        public static BlockAddress _ba_StatusManager_BypassValue;

        /// <summary>
        /// Stays null if the service locator throws. The inputs then keep whatever defaults their
        /// own constructors set.
        /// </summary>
        protected IDatabase _componentDatabase;

        /// <summary>
        /// The order of steps matters. Each hook's output is used by the next step: measurements by
        /// the Maximumspeed subscriptions, DataSources by the digital-out model, digital-in by
        /// digital-out. Nothing in the constructor reads the block addresses, so they are built
        /// last.
        /// </summary>
        public AbstractMonitorSpeedProfile()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            _overviewModel = new WendyOverviewModel(this);
            _overviewModel.Profile = this;

            
            // The basic model gets the device type's display name and a fixed system description
            // string.
            _basicModel = new WendyMonitorBasicViewModel(
                new WendyMonitorDeviceType().DisplayName,
                "ATG-System for A6500-CC");

            _basicModel.Profile = this;

            // Sensor Inputs
            _input1 = CreateSensorInputViewModel(
                1, GetChannelEnumValue(1),
                GetSensorFilter(1),
                GetCheckLowerSensorLimitEnabled());

            _input2 = CreateSensorInputViewModel(
                2, GetChannelEnumValue(2),
                GetSensorFilter(2),
                GetCheckLowerSensorLimitEnabled());

            _input1.Profile = this;
            _input2.Profile = this;

            // A failed lookup is only logged. Construction goes on without database defaults, so a
            // profile can still be created when no IDatabase is registered.
            try
            {
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch (Exception e)
            {
                Log.Error(e, e);
            }
            if (_componentDatabase != null)
            {
                // Both inputs get the same default sensor, converter, Ex protection and load
                // resistor from the database's default components.
                _input1.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
                _input1.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                _input1.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                _input1.SelectedLoadResistor = _componentDatabase.DefaultComponent.DefaultLoadResistor;

                // Called only after all four selections are assigned, so the originals it records
                // include these defaults.
                _input1.SetOriginals();

                _input2.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
                _input2.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                _input2.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                _input2.SelectedLoadResistor = _componentDatabase.DefaultComponent.DefaultLoadResistor;

                // Same step for channel 2, again after its four selections.
                _input2.SetOriginals();

            }

            // CreateMeasurement must set Measurement1 and Measurement2 before the next
            // subscriptions. AddDataSources must fill DataSources before the digital-out model is
            // built. CreateCurrentOutput must set CurrentOut1, because Maximumspeed changes are
            // copied into it.
            CreateMeasurement();
            AddDataSources();
            CreateCurrentOutput();

            // Only Maximumspeed changes are forwarded here, and the handlers copy them into the
            // matching current output's input range. The subscription goes through
            // PropertyChangedEventManager, WPF's weak-event manager.
            PropertyChangedEventManager.AddHandler(Measurement1, Measurement1_PropertyChanged, "Maximumspeed");
            PropertyChangedEventManager.AddHandler(Measurement2, Measurement2_PropertyChanged, "Maximumspeed");

            // Digital inputs are built first because the digital-out factory takes them as an
            // argument.
            _digitalInPins = GetDigitalInViewModel();

            _digitalOutPins = CreateSpeedDigitalOutViewModel(_digitalInPins, DataSources);

            InitBlockAddresses();

            // Empty in the base class. It runs after every standard model exists, so overrides can
            // reference any of them.
            CreateAdditionalViewModels();

            // Every child model is wired to the same handler, which reacts only to HasChanges
            // notifications. The second current output is wired only if it exists.
            PropertyChangedEventManager.AddHandler(_basicModel, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_input1, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_input2, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_measurement1, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_measurement2, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_currentOut1, HasChanges_PropertyChanged, "");

            if (_currentOut2 != null)
            {
                PropertyChangedEventManager.AddHandler(_currentOut2, HasChanges_PropertyChanged, "");
            }

            PropertyChangedEventManager.AddHandler(_digitalOutPins, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_digitalInPins, HasChanges_PropertyChanged, "");

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Must set Measurement1 and Measurement2, and may set diff.
        /// </summary>
        protected abstract void CreateMeasurement();

        /// <summary>
        /// Must set CurrentOut1. It may leave CurrentOut2 null.
        /// </summary>
        protected abstract void CreateCurrentOutput();

        /// <summary>
        /// Adds the measurements that the digital outputs can choose as sources to DataSources.
        /// </summary>
        protected abstract void AddDataSources();

        /// <summary>
        /// Virtual factory, so a subclass can supply a derived digital-out model. It receives the
        /// already-built digital inputs and the filled DataSources.
        /// </summary>
        protected virtual SpeedDigitalOutViewModel CreateSpeedDigitalOutViewModel(SpeedDigitalInViewModel _digitalInPins, List<IScalarMeasurement> dataSources)
        {
            return new SpeedDigitalOutViewModel(_digitalInPins, dataSources);
        }

        /// <summary>
        /// The upper-limit check defaults to null. The constructor never passes one.
        /// </summary>
        protected virtual SensorInputViewModel CreateSensorInputViewModel(int channelNumber, ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter, 
            Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
            return new SensorInputViewModel(channelNumber, measureChannel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled);
        }

        /// <summary>
        /// Copies the channel's maximum speed into the current output's input range. For example, a
        /// Maximumspeed of 3000 becomes InputRangeMax 3000f.
        /// </summary>
        private void Measurement1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CurrentOut1.InputRangeMax = (float)Measurement1.Maximumspeed;
        }

        /// <summary>
        /// Same copy for channel 2. It is skipped when the profile has no second current output.
        /// </summary>
        private void Measurement2_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (CurrentOut2 != null)
                CurrentOut2.InputRangeMax = (float)Measurement2.Maximumspeed;
        }

        protected virtual void CreateAdditionalViewModels() { }

        /// <summary>
        /// Called by WriteToContainer after the measurement blocks are written and before the
        /// inputs.
        /// </summary>
        public abstract void WriteProfileSpecificsToContainer(AtgContainer configContainer);

        /// <summary>
        /// Called by ReadFromContainer after the measurements are read and before the current
        /// outputs.
        /// </summary>
        public abstract void ReadProfileSpecificsFromContainer(AtgContainer configContainer);

        protected abstract SpeedDigitalInViewModel GetDigitalInViewModel();

        protected abstract ChannelEnum GetChannelEnumValue(int chNo);

        /// <summary>
        /// Called near the end of WriteToContainer, just before the status metadata is written.
        /// </summary>
        protected abstract void WriteDataLogReqToContainer(AtgContainer configContainer);

        /// <summary>
        /// The last step of ReadFromContainer.
        /// </summary>
        protected abstract void CheckDataLogReq(AtgContainer configContainer);

        /// <summary>
        /// Builds the fixed block addresses. The bypass address is (4, 1, 3 + 16), that is (4, 1,
        /// 19). The loop maps channel numbers 1 and 2 to array slots 0 and 1: measurement blocks
        /// (3, 1) and (3, 2), data-log request blocks (70, 1) and (70, 2).
        /// </summary>
        private void InitBlockAddresses()
        {

            _ba_StatusManager_BypassValue = new BlockAddress((byte)4, (byte)1,
             (short)(IDX_STATUS_BYPASS + 16));

            _ba_BasisInfo = new BlockAddress((byte)10, (byte)1, (short)0);
            _ba_Header = new BlockAddress((byte)17, (byte)1, (short)0);
            _ba_systemState = new BlockAddress((byte)25, (byte)1, (short)0);

            _ba_Measurement = new BlockAddress[2];
            _ba_DigitalOut3 = new BlockAddress((byte)8, 3, (short)0);
            _ba_DigitalOut6 = new BlockAddress((byte)8, 6, (short)0);

            _ba_Led1 = new BlockAddress((byte)9, 1, (short)0);
            _ba_Led2 = new BlockAddress((byte)9, 2, (short)0);
            _ba_Led3 = new BlockAddress((byte)9, 3, (short)0);
            _ba_Led4 = new BlockAddress((byte)9, 4, (short)0);

            _ba_DataLogReq = new BlockAddress[2];
            for (byte chNum = 1; chNum <= 2; chNum++)
            {
                _ba_Measurement[chNum - 1] = new BlockAddress((byte)3, chNum, (short)0);
                _ba_DataLogReq[chNum - 1]  = new BlockAddress((byte)70, chNum, (short)0);
            }
        }

        /// <summary>
        /// Collects config groups in a fixed order: overview, basic settings, channel 1 (input,
        /// measurement, current output), channel 2 (input, measurement, optional current output),
        /// then digital outputs and digital inputs.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            var pcfgs = new List<ProfileConfigGroup>();

            pcfgs.AddRange(_overviewModel.ConfigGroups);
            pcfgs.AddRange(_basicModel.ConfigGroups);
            pcfgs.AddRange(_input1.ConfigGroups);
            pcfgs.AddRange(_measurement1.ConfigGroups);
            pcfgs.AddRange(_currentOut1.ConfigGroups);

            pcfgs.AddRange(_input2.ConfigGroups);
            pcfgs.AddRange(_measurement2.ConfigGroups);

            if (_currentOut2 != null)
            {
                pcfgs.AddRange(_currentOut2.ConfigGroups);
            }

            pcfgs.AddRange(_digitalOutPins.ConfigGroups);
            pcfgs.AddRange(_digitalInPins.ConfigGroups);
            _digitalInPins.ConfigGroups.First();


            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }

            return pcfgs;
        }

        /// <summary>
        /// Keeps only the part after the last dot, so "A.B.Func" becomes "Func". A name without a
        /// dot is returned unchanged.
        /// </summary>
        string stripParamName(string paraName)
        {
            string stripedName = paraName;
            if (stripedName.Contains("."))
                stripedName = stripedName.Substring(stripedName.LastIndexOf('.') + 1);
            return stripedName;
        }

        /// <summary>
        /// Assigns a digital-input function to one pin by its display name. value must be a string,
        /// or the cast throws. First throws if no function matches the stripped name. All six flags
        /// are cleared before the switch, so an unknown value throws and leaves the function with
        /// no flag set.
        /// </summary>
        void SetParameter(string paraName, object value)
        {
            string strpValue = (string)value;
            WendyMonitorFunctionProperty foundProperty = _digitalInPins.AllAvailableFunctions.First(x => x.DisplayName == (stripParamName(paraName)));
            if (null != foundProperty)
            {
                foundProperty.UseDin1 = false;
                foundProperty.UseDin2 = false;
                foundProperty.UseDin3 = false;
                foundProperty.UseDin4 = false;
                foundProperty.UseDin5 = false;
                foundProperty.UseOff = false; 

                // The accepted strings are exactly those produced by GetParameterValues: "DIn 1"
                // through "DIn 5" and "Unused".
                switch (strpValue)
                {
                    case "DIn 1":
                        foundProperty.UseDin1 = true;
                        break;
                    case "DIn 2":
                        foundProperty.UseDin2 = true;
                        break;
                    case "DIn 3":
                        foundProperty.UseDin3 = true;
                        break;
                    case "DIn 4":
                        foundProperty.UseDin4 = true;
                        break;
                    case "DIn 5":
                        foundProperty.UseDin5 = true;
                        break;
                    case "Unused":
                        foundProperty.UseOff = true;
                        break;
                    default:
                        throw new Exception(strpValue + " unknown!");
                }
            }
            else
            {
                throw new Exception("Function '" + paraName + "' unknown!");
            }
        }

        /// <summary>
        /// Inverse of SetParameter. The flags are checked in order DIn 1 to DIn 5, and the first
        /// one set wins. If none of the five is set, the result is "Unused", whatever UseOff holds.
        /// </summary>
        object GetParameter(string paraName)
        {
            string strippedParameterName = stripParamName(paraName);
            WendyMonitorFunctionProperty foundProperty = _digitalInPins.AllAvailableFunctions.First(x => x.DisplayName == strippedParameterName);
            if (null != foundProperty)
            {
                if (foundProperty.UseDin1)
                {
                    return "DIn 1";
                }
                else if (foundProperty.UseDin2)
                {
                    return "DIn 2";
                }
                else if (foundProperty.UseDin3)
                {
                    return "DIn 3";
                }
                else if (foundProperty.UseDin4)
                {
                    return "DIn 4";
                }
                else if (foundProperty.UseDin5)
                {
                    return "DIn 5";
                }
                else
                {
                    return "Unused";
                }
            }
            else
            {
                throw new Exception("Function '" + paraName + "' unknown!");
            }
        }

        /// <summary>
        /// paraName is ignored. Every function gets the same six choices, "DIn 1" to "DIn 5" and
        /// then "Unused", matching SetParameter's switch.
        /// </summary>
        List<string> GetParameterValues(string paraName)
        {
            var result = new List<string>();
            for (int i = 1; i <= 5; i++)
            {
                result.Add("DIn " + i.ToString());
            }
            result.Add("Unused");
            return result;
        }

        /// <summary>
        /// Writes every part of the profile into the config's container. Status metadata is
        /// fetched, changed and stored back several times. The last step marks channel-OK info for
        /// channels 1 and 2 after all other metadata is in place.
        /// </summary>
        public override void WriteToContainer(IDeviceConfig config)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            // If config is not an AbstractWendyConfig, container stays null and that null is
            // passed to every writer below.
            var wendyConfig = config as AbstractWendyConfig;

            AtgContainer container = null;
            if (wendyConfig != null)
            {
                container = wendyConfig.ConfigContainer;
            }

            WriteStatusManagerToContainer(container);
            WriteBypassStatusToContainer(container);
            DigitalInPins.WriteToContainer(container);

            WriteBasisInfoToContainer(container);
            WriteMetaDataToContainer(container);
            WriteHelperMetaData(container);
            WriteHeaderToContainer(container);
            _basicModel.WriteToContainer(container);
            WriteMeasurementToContainer(container);
            WriteProfileSpecificsToContainer(container);
            WriteInputToContainer(container);
            WriteDigitalOutputToContainer(container);
            WriteAnalogOutputToContainer(container);
            WriteDataLogReqToContainer(container);
            WriteStatusMetaDataToContainer(container, wendyConfig);

            // Default widgets are written after the status metadata for both measurements, whether
            // or not a channel is off.
            _measurement1.WriteDefaultWidgets(container);
            _measurement2.WriteDefaultWidgets(container);

            WriteSwFunctionsToMetaData(container);

            // Runs after all metadata writers, so the UID update sees the complete data metadata.
            ProfileHelper.UpdateDataMetaDataUid(container);

            // Read-modify-write: the metadata document is fetched, updated for channels 1 and 2,
            // and stored back.
            BsonDocument daMetaData = ProfileHelper.GetStatusMetaData(container);
            GenericUIModule.WidgetDescription.CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(daMetaData, (byte)1);
            GenericUIModule.WidgetDescription.CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(daMetaData, (byte)2);
            ProfileHelper.SetStatusMetaData(container, daMetaData);
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Sets the bypass entry, Internalstate slot 2 (IDX_STATUS_BYPASS - 1), to watch the BYPASS
        /// bit with an expectation value of 0.
        /// </summary>
        private void WriteBypassStatusToContainer(AtgContainer configContainer)
        {
            var da = configContainer.GetBlock<StatusManager>(_ba_StatusManager_BypassValue);
            var SystemConst = new PelraVia.GeneratedCode.SystemStateConst();
            uint statusMask = 0;
            statusMask |= SystemConst.BYPASS;

            da.Internalstate[IDX_STATUS_BYPASS - 1].Expectationvalue = 0;
            da.Internalstate[IDX_STATUS_BYPASS - 1].Internalstatusmask = (int)statusMask;
        }

        /// <summary>
        /// Writes fixed temperature alarm and shutdown thresholds of 70 and 85. It sets
        /// Internalstate slot 15 to watch the TEMP_ALARM bit with an expectation of 0.
        /// </summary>
        private void WriteStatusManagerToContainer(AtgContainer configContainer)
        {
            var SystemConst = new PelraVia.GeneratedCode.SystemStateConst();
            var da = configContainer.GetBlock<StatusManager>((byte)4, (byte)1);
            da.Temperaturealarm = 70;
            da.Temperatureshutdown = 85;
            da.Internalstate[15].Internalstatusmask = (int)SystemConst.TEMP_ALARM;
            da.Internalstate[15].Expectationvalue = 0;
        }

        /// <summary>
        /// Stores the profile name and version, which ReadFromContainer checks later. It also
        /// stores the assembly's informational version as the configuration version, which is not
        /// checked on read.
        /// </summary>
        private void WriteBasisInfoToContainer( AtgContainer configContainer)
        {
            BasisInfo bi = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            bi.SetValue("Profile.Name", ProfileName);
            bi.SetValue("Profile.Version", ProfileVersion);

            MyAssemblyInfo ai = new MyAssemblyInfo();
            bi.SetValue("Profile.ConfigurationVersion", ai.InformationalVersion);
        }

        /// <summary>
        /// Fills the status metadata with both channels' OK labels, card and user info, a fixed
        /// profile id, hardware-state fields, the configuration version, and each input's
        /// physical-quantity id.
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
        {
            BsonDocument daMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            List<Tuple<int, string, List<string>>> list = new List<Tuple<int, string, List<string>>>();
            // These tuples are passed as they are to StatusHelper together with the system-state
            // block address, one per channel label.
            list.Add(new Tuple<int, string, List<string>>(3, "lblChannel1Ok", null));
            list.Add(new Tuple<int, string, List<string>>(6, "lblChannel2Ok", null));

            StatusHelper.WriteStatusMetaDataToContainer(daMetaData, _ba_systemState, list);

            CardInfoMetaData.WriteUserInfoToContainer(daMetaData, config);

            daMetaData.SetElement("Data.General.ProfileId1.C", (ushort)100);
            HardwareState.AddCardInfo(daMetaData, "Data");

            HardwareState.AddHWStateFields(daMetaData, "Data");

            WriteConfigurationVersion(daMetaData);
            // The physical-quantity ids are looked up from each input's current UnitId, so
            // changing a unit changes what is written here.
            WritePhysicalQuantity(daMetaData, "Channel", (ushort)(byte)Units.GetPhysicalQuantity(Input1.UnitId).Id, (ushort)Units.GetPhysicalQuantity(Input2.UnitId).Id);

            ProfileHelper.SetStatusMetaData(configContainer, daMetaData);
        }

        /// <summary>
        /// Both header values are constants, and ReadFromContainer requires them to match exactly.
        /// </summary>
        private void WriteHeaderToContainer(AtgContainer configContainer)
        {
            Header header = configContainer.GetBlock<Header>(_ba_Header);
            header.Selectedapplicationtype = (ushort)APPLICATION_TYPE_SPEED;
            header.Outputvalidtime_Sec = (ushort)OUTPUT_VALID_TIME;
        }

        /// <summary>
        /// Writes the card-info labels for groups C1 and C2. The value tooltips and the GUI channel
        /// entries get each measurement's MeasurementKey.
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            BsonDocument daMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            daMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
            daMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "MM1") + ".TT", "lblMeasurement");
            daMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "MM1") + ".TT", Measurement1.MeasurementKey);
            daMetaData.SetElement("GUI.Channels.1.Measurement.TT", Measurement1.MeasurementKey);

            daMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");
            daMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "MM2") + ".TT", "lblMeasurement");
            daMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "MM2") + ".TT", Measurement2.MeasurementKey);
            daMetaData.SetElement("GUI.Channels.2.Measurement.TT", Measurement2.MeasurementKey);

            ProfileHelper.SetStatusMetaData(configContainer, daMetaData);
        }

        /// <summary>
        /// Adds data sources that point to the _SensMax and _SensMin fields of the
        /// StatusDataSpeedExt blocks (32, 1) and (32, 2), one pair per channel.
        /// </summary>
        protected virtual void WriteHelperMetaData(AtgContainer configContainer)
        {
            BsonDocument daMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            BlockAddress _ba_Status1 = new BlockAddress((byte)32, (byte)1, (short)0);
            BlockAddress _ba_Status2 = new BlockAddress((byte)32, (byte)2, (short)0);

            daMetaData.SetElement("Helper.Speed.SensMax.1.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(_ba_Status1,
                blk => blk._SensMax));
            daMetaData.SetElement("Helper.Speed.SensMin.1.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(_ba_Status1,
                blk => blk._SensMin));

            daMetaData.SetElement("Helper.Speed.SensMax.2.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(_ba_Status2,
                blk => blk._SensMax));
            daMetaData.SetElement("Helper.Speed.SensMin.2.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(_ba_Status2,
                blk => blk._SensMin));

            ProfileHelper.SetStatusMetaData(configContainer, daMetaData);
        }

        private void WriteInputToContainer(AtgContainer configContainer)
        {
            _input1.WriteToContainer(configContainer);
            _input2.WriteToContainer(configContainer);
        }

        /// <summary>
        /// The diff measurement is written only when a subclass has created it.
        /// </summary>
        protected virtual void WriteMeasurementToContainer(AtgContainer configContainer)
        {
            _measurement1.WriteToContainer(configContainer);
            _measurement2.WriteToContainer(configContainer);
            if (diff != null)
            {
                diff.WriteToContainer(configContainer);
            }
        }

        /// <summary>
        /// A channel that is off gets no current-output block. The second output also needs to
        /// exist.
        /// </summary>
        private void WriteAnalogOutputToContainer(AtgContainer configContainer)
        {
            if (!_measurement1.ChannelOff)
                _currentOut1.WriteToContainer(configContainer);
            if (_currentOut2 != null && !_measurement2.ChannelOff)
                _currentOut2.WriteToContainer(configContainer);
        }

        /// <summary>
        /// For each channel, sets up an LED display block and a digital-out block. The low-priority
        /// LED slot blinks fast on the temperature alarm. The mid-priority slot turns the LED off
        /// on MeasurementNotOkSource. The relay follows MeasurementOkSource in closed-circuit mode,
        /// with bypass enabled.
        /// </summary>
        protected virtual void WriteDigitalOutputToContainer(AtgContainer configContainer)
        {
            LEDStateConst LEDConst = new LEDStateConst();
            // CHANNEL 1
            var da3 = configContainer.GetBlock<Display>(_ba_Led1);
            da3.Defaultledpattern = LEDConst._LED_CHAN_ON;
            da3.Ledout[(int)ProfileHelper.LED_PRIORITY_LOW].Datasource = BA_TemperaturAlarm;
            da3.Ledout[(int)ProfileHelper.LED_PRIORITY_LOW].Ledpattern = LEDConst.LED_CHAN_BLINK_FAST;

            da3.Ledout[(int)ProfileHelper.LED_PRIORITY_MID].Ledpattern = LEDConst._LED_CHAN_OFF;
            // When the channel is off, the address (0, 0, 0) is used as the source instead of the
            // measurement's.
            da3.Ledout[(int)ProfileHelper.LED_PRIORITY_MID].Datasource = _measurement1.ChannelOff ? new BlockAddress(0, 0, 0) : _measurement1.MeasurementNotOkSource;
            var DO3 = configContainer.GetBlock<DigitalOut>(_ba_DigitalOut3);
            // The same off-channel rule applies to the relay's data source.
            DO3.Datasource = _measurement1.ChannelOff ? new BlockAddress(0, 0, 0) : _measurement1.MeasurementOkSource;
            DO3.Circuitmode = CircuitMode.CLOSED;
            DO3.Enablebypass = true;
            DO3._BypassFct = SpeedDigitalInViewModel._ba_FunctionBypass;
            DO3.Enableinvertout = false;
            DO3.Invertoutfct = SpeedDigitalInViewModel._ba_FunctionOff;

            // CHANNEL 2
            var da4 = configContainer.GetBlock<Display>(_ba_Led2);
            da4.Defaultledpattern = LEDConst._LED_CHAN_ON;
            da4.Ledout[(int)ProfileHelper.LED_PRIORITY_LOW].Datasource = BA_TemperaturAlarm;
            da4.Ledout[(int)ProfileHelper.LED_PRIORITY_LOW].Ledpattern = LEDConst.LED_CHAN_BLINK_FAST;

            da4.Ledout[(int)ProfileHelper.LED_PRIORITY_MID].Ledpattern = LEDConst._LED_CHAN_OFF;
            da4.Ledout[(int)ProfileHelper.LED_PRIORITY_MID].Datasource = _measurement2.ChannelOff ? new BlockAddress(0, 0, 0) : _measurement2.MeasurementNotOkSource;

            var DO6 = configContainer.GetBlock<DigitalOut>(_ba_DigitalOut6);
            DO6.Datasource = _measurement2.ChannelOff ? new BlockAddress(0, 0, 0) : _measurement2.MeasurementOkSource;
            DO6.Circuitmode = CircuitMode.CLOSED;
            DO6.Enablebypass = true;
            DO6._BypassFct = SpeedDigitalInViewModel._ba_FunctionBypass;
            DO6.Enableinvertout = false;
            DO6.Invertoutfct = SpeedDigitalInViewModel._ba_FunctionOff;

            // The configurable digital outputs are written after the fixed per-channel ones.
            _digitalOutPins.WriteToContainer(configContainer);
        }

        /// <summary>
        /// In this base class the name, version and header checks all run before any view model is
        /// read. A missing name or version throws ProfileLoadException, and a mismatch throws
        /// ProfileConstandException, so the models are not touched in either case.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            var wendyConfig = config as AbstractWendyConfig;
            // The clone is stored before any block is read or checked.
            this.orgCfg = (AbstractWendyConfig)wendyConfig.Clone();

            AtgContainer configContainer = null;
            if (wendyConfig != null)
            {
                configContainer = wendyConfig.ConfigContainer;
            }

            BasisInfo bi = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            if (bi.PathExist("Profile.Name"))
            {
                if (bi.GetValue<string>("Profile.Name") != ProfileName)
                    throw new ProfileConstandException("Profile.Name");
            }
            else
            {
                throw new ProfileLoadException("Profile name missing: " + ProfileName);
            }

            // Virtual, so a subclass can change how the stored version is checked.
            ReadMetaDataFromContainer(bi);

            Header header = configContainer.GetBlock<Header>(_ba_Header);
            if (header.Selectedapplicationtype != APPLICATION_TYPE_SPEED)
                throw new ProfileConstandException("Header.Applicationtype");
            if (header.Outputvalidtime_Sec != OUTPUT_VALID_TIME)
                throw new ProfileConstandException("Header.Outputvalidtime_Sec");

            // Fetches status manager block (4, 1) and calls ProfileHelper.checkInactive. None of
            // the stored thresholds are read back into the models.
            ReadStatusManagerFromContainer(configContainer);

            _basicModel.ReadFromContainer(configContainer);

            _input1.ReadFromContainer(configContainer);
            _input2.ReadFromContainer(configContainer);
            // Measurements are read after the inputs and before the profile specifics and current
            // outputs.
            ReadMeasurementsFromContainer(configContainer);

            ReadProfileSpecificsFromContainer(configContainer);
            _currentOut1.ReadFromContainer(configContainer);
            // The second current output is read only if the subclass created one.
            if (_currentOut2 != null)
            {
                _currentOut2.ReadFromContainer(configContainer);
            }

            _digitalOutPins.ReadFromContainer(configContainer);
            _digitalInPins.ReadFromContainer(configContainer);

            CheckDataLogReq(configContainer);

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same pattern as the name check: a missing version throws ProfileLoadException, a
        /// different one throws ProfileConstandException.
        /// </summary>
        protected virtual void ReadMetaDataFromContainer(BasisInfo bi)
        {
            if (bi.PathExist("Profile.Version"))
            {
                if (bi.GetValue<string>("Profile.Version") != ProfileVersion)
                    throw new ProfileConstandException("Profile.Version");
            }
            else
            {
                throw new ProfileLoadException("Profile version missing: " + ProfileVersion);
            }
        }

        private void ReadStatusManagerFromContainer(AtgContainer configContainer)
        {
            var SystemConst = new PelraVia.GeneratedCode.SystemStateConst();
            var da = configContainer.GetBlock<StatusManager>((byte)4, (byte)1);
            ProfileHelper.checkInactive();
        }

        /// <summary>
        /// Virtual, so subclasses can also read their extra measurements, such as diff.
        /// </summary>
        protected virtual void ReadMeasurementsFromContainer(AtgContainer configContainer)
        {
            _measurement1.ReadFromContainer(configContainer);
            _measurement2.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// A new config starts with an empty AtgContainer whose Index is 1. The writers fill it
        /// later.
        /// </summary>
        public override IDeviceConfig CreateNewDefaultConfig()
        {
            var newCfg = new WendyConfig();
            newCfg.ConfigContainer = new AtgContainer();
            newCfg.ConfigContainer.Index = 1;
            return newCfg;
        }

        /// <summary>
        /// Only HasChanges is raised again, under the same name, so views bound to the profile see
        /// child edits.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Includes the current outputs, whose HasChanges notifications the constructor also
        /// forwards. The second one counts only when present.
        /// </summary>
        public override bool HasChanges
        {
            // The OR chain stops at the first child with changes. The null check keeps a missing
            // second current output from being read.
            get
            {
                return _basicModel.HasChanges
                    || _digitalInPins.HasChanges
                    || _input1.HasChanges
                    || _input2.HasChanges
                    || _measurement1.HasChanges
                    || _measurement2.HasChanges
                    || _currentOut1.HasChanges
                    || (_currentOut2 != null && _currentOut2.HasChanges)
                    || _digitalOutPins.HasChanges;
            }
        }

        /// <summary>
        /// Only the basic model is stamped with the current date and time in display format. The
        /// other children are left as they are.
        /// </summary>
        public override void SetHasChanges()
        {
            _basicModel.LastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
        }
    }
}
