/*
 * Builds the device profile for absolute shaft vibration monitoring out of sub view models: two
 * sensor inputs, a combined measurement fed by both inputs, two analog current outputs, two
 * digital outputs and a set of digital input pins. The constructor first resolves the i18n and
 * component database services, then creates the sub models in dependency order, because the
 * measurement needs both inputs and the outputs need the measurement. HasChanges notifications
 * from the sub models are relayed so the profile's combined HasChanges refreshes. WriteToContainer
 * and ReadFromContainer visit the sub models in a fixed order against one AtgContainer, and place
 * fixed header, metadata and status blocks around them. When reading, mismatched constants raise
 * ProfileConstandException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.OPCData;
using CommonServiceLocator;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.I18n;
using CommonUIInterface.Properties;
using CommonUIInterfaces.I18n;
using GenericUIModule.WidgetDescription;
using log4net;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;

namespace CommonProfileModule.Profile.AbsoluteShaftVibration
    {
    public abstract class AbstractAbsoluteShaftVibrationProfile : AbstractWendyConfigProfile
        {
        /// <summary>
        /// Resolves services through the service locator. On failure the exception is only logged
        /// and both fields keep their null default, so construction still goes on to
        /// InitSubviewmodels.
        /// </summary>
        private void InitDependencies()
            {
            try
                {
                _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
                }
            catch (Exception ex)
                {
                if (Log.IsErrorEnabled)
                    Log.Error("Unable to get dependencies", ex);
                }
            }

        private Ii18nManager _i18nManager;

        /// <summary>
        /// Supplies the default sensor, converter and Ex-protection selections used by
        /// CreateSensorInput1 and CreateSensorInput2.
        /// </summary>
        private IDatabase _componentDatabase;

        /// <summary>
        /// In this class the overview model only contributes config groups. It is not written to or
        /// read from the container and is not part of HasChanges.
        /// </summary>
        private WendyOverviewModel _overviewModel;

        private WendyMonitorBasicViewModel _basicModel;

        private AnalogOutputViewModel _currentOut1;

        private AnalogOutputViewModel _currentOut2;


        public WendyMonitorBasicViewModel BasicModel => _basicModel;

        public AnalogOutputViewModel CurrentOut1 => _currentOut1;

        public AnalogOutputViewModel CurrentOut2 => _currentOut2;

        private SensorInputViewModel _input1;

        private SensorInputViewModel _input2;

        private DigitalOutputViewModel _digitalOut1;

        private DigitalOutputViewModel _digitalOut2;

        /// <summary>
        /// Assigned through DigitalInPins by InitDigitalInViewModel, so a subclass override can
        /// supply a different model.
        /// </summary>
        private AbstractDigitalInViewModel _digitalInPins;

        private AbsoluteShaftVibrationMeasurementViewModel _measurement;

        public SensorInputViewModel Input1 => _input1;

        public SensorInputViewModel Input2 => _input2;

        public DigitalOutputViewModel DigitalOut1 => _digitalOut1;

        public DigitalOutputViewModel DigitalOut2 => _digitalOut2;

        /// <summary>
        /// The setter is protected so overrides of InitDigitalInViewModel can assign their own
        /// instance. The field behind it is read directly only in CreateConfigGroups.
        /// </summary>
        public AbstractDigitalInViewModel DigitalInPins
            {
            get { return _digitalInPins; }
            protected set { _digitalInPins = value; }
            }

        public AbsoluteShaftVibrationMeasurementViewModel Measurement => _measurement;


        /// <summary>
        /// InitDependencies must run first because the sensor inputs read their defaults from
        /// _componentDatabase. InitSubviewmodels and its virtual hooks run from this base
        /// constructor, so overrides execute before any derived constructor body and cannot rely on
        /// fields that body sets.
        /// </summary>
        public AbstractAbsoluteShaftVibrationProfile()
            {
            InitDependencies();
            InitSubviewmodels();
            }

        /// <summary>
        /// Creation order matters: inputs, then digital in pins, then the measurement built from
        /// the inputs, then outputs bound to the measurement. Listeners are attached afterwards,
        /// and the defaults for measuring range and limits are set last.
        /// </summary>
        protected virtual void InitSubviewmodels()
            {
            _overviewModel = new WendyOverviewModel(this)
                {
                Profile = this
                };

            _basicModel = new WendyMonitorBasicViewModel(new WendyMonitorDeviceType().DisplayName, "ATG-System for A6500-CC")
                {
                Profile = this

                };

            _input1 = CreateSensorInput1();
            _input1.Profile = this;

            _input2 = CreateSensorInput2();
            _input2.Profile = this;

            // Must precede the digital outputs, which receive DigitalInPins as their feeder.
            // Unlike the other sub models, its Profile is set inside the hook itself.
            InitDigitalInViewModel();

            // Both inputs are passed in, so the measurement combines the two channels rather than
            // owning its own sensors.
            _measurement = CreateMeasurement(_input1, _input2);
            _measurement.Profile = this;

            // Output numbers 1 and 2 identify the current outputs. Both read from the same
            // measurement instance.
            _currentOut1 = new AnalogOutputViewModel(1, _measurement)
                {
                Profile = this

                };

            _currentOut2 = new AnalogOutputViewModel(2, _measurement)
                {
                Profile = this
                };

            // Each digital output gets its channel's OK indicator from the measurement, the
            // digital input pins, and the measurement as its single available feeder through the
            // params array.
            _digitalOut1 = CreateMeasurementDigitalOutput(ChannelNo:1, measurement:_measurement.Channel1Ok, _feederDI:DigitalInPins,availableFeeder:_measurement);
            _digitalOut1.Profile = this;

            _digitalOut2 = CreateMeasurementDigitalOutput(ChannelNo:2, measurement:_measurement.Channel2Ok, _feederDI:DigitalInPins,availableFeeder:_measurement);
            _digitalOut2.Profile = this;

            // Every sub model except the overview model forwards HasChanges here, so a change in
            // any of them re-raises the profile's aggregated property.
            _basicModel.PropertyChanged += HasChanges_PropertyChanged;
            _input1.PropertyChanged += HasChanges_PropertyChanged;
            _input2.PropertyChanged += HasChanges_PropertyChanged;

            DigitalInPins.PropertyChanged += HasChanges_PropertyChanged;
            _measurement.PropertyChanged += HasChanges_PropertyChanged;

            _currentOut1.PropertyChanged += HasChanges_PropertyChanged;
            _currentOut2.PropertyChanged += HasChanges_PropertyChanged;

            _digitalOut1.PropertyChanged += HasChanges_PropertyChanged;
            _digitalOut2.PropertyChanged += HasChanges_PropertyChanged;

            // Starts with the largest measuring range the measurement reports.
            _measurement.MeasuringRange = _measurement.MRangeMax;

            // Default limits are applied after the measuring range has been set.
            _digitalOut1.SetDefaultLimits();
            _digitalOut2.SetDefaultLimits();
            }

        /// <summary>
        /// Channel 1 of the combined channel. The predicate accepts only entries whose
        /// MeasuringUnitId is millimetre per second, and the default seismic sensor is preselected.
        /// SetOriginals runs after the defaults are assigned.
        /// </summary>
        private SensorInputViewModel CreateSensorInput1()
            {
            var sensorInput = new SensorInputViewModel(1, ChannelEnum.ChannelComb,
                s => s.MeasuringUnitId == "unit_millimeter_per_second" )
                {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultSeismicSensor,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
                };
            sensorInput.SetOriginals();
            return sensorInput;
            }

        /// <summary>
        /// Channel 2 of the combined channel. The predicate accepts only micrometre-unit entries,
        /// and the default dynamic eddy current sensor and converter are preselected.
        /// </summary>
        private SensorInputViewModel CreateSensorInput2()
            {
            var sensorInput = new SensorInputViewModel(2, ChannelEnum.ChannelComb,
               s => s.MeasuringUnitId == "unit_micrometer" )
                {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
                };
            sensorInput.SetOriginals();
            return sensorInput;
            }
        
        private AbsoluteShaftVibrationMeasurementViewModel CreateMeasurement(SensorInputViewModel input1, SensorInputViewModel input2)
            {
            return new AbsoluteShaftVibrationMeasurementViewModel(input1,input2);
            }


        /// <summary>
        /// Only the "HasChanges" property is relayed. Other property changes of sub models do not
        /// reach the profile's listeners through this handler.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
            if (e.PropertyName == "HasChanges")
                {
                RaisePropertyChanged("HasChanges");
                }
            }

        /// <summary>
        /// Groups are returned in a fixed order: overview, basic, inputs, measurement, current
        /// outputs, digital outputs, digital input pins. This differs from the order used when
        /// writing the container.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
            {
            var returnValue = new List<CommonDeviceInterface.Profile.ProfileConfigGroup>();

            returnValue.AddRange(_overviewModel.ConfigGroups);
            returnValue.AddRange(_basicModel.ConfigGroups);
            returnValue.AddRange(_input1.ConfigGroups);
            returnValue.AddRange(_input2.ConfigGroups);
            returnValue.AddRange(_measurement.ConfigGroups);
            returnValue.AddRange(_currentOut1.ConfigGroups);
            returnValue.AddRange(_currentOut2.ConfigGroups);
            returnValue.AddRange(_digitalOut1.ConfigGroups);
            returnValue.AddRange(_digitalOut2.ConfigGroups);
            returnValue.AddRange(_digitalInPins.ConfigGroups);
         
            return returnValue;
            }

        /// <summary>
        /// When config is not an AbstractWendyConfig, configContainer stays null and is still
        /// passed to every writer below.
        /// </summary>
        public override void WriteToContainer(IDeviceConfig config)
            {
            AtgContainer configContainer = null;
            AbstractWendyConfig configWendy = config as AbstractWendyConfig;
            if (configWendy != null)
                configContainer = configWendy.ConfigContainer;

            // Fixed header, profile metadata and status manager values are written before any sub
            // model, and status metadata and software functions are written after all of them.
            WriteHeaderToContainer(configContainer);
            WriteMetaDataToContainer(configContainer);
            WriteStatusManagerToContainer(configContainer);

            _basicModel.WriteToContainer(configContainer);
            _input1.WriteToContainer(configContainer);
            _input2.WriteToContainer(configContainer);

            DigitalInPins.WriteToContainer(configContainer);
            _measurement.WriteToContainer(configContainer);


            _digitalOut1.WriteToContainer(configContainer);
            _digitalOut2.WriteToContainer(configContainer);
            
            _currentOut1.WriteToContainer(configContainer);
            _currentOut2.WriteToContainer(configContainer);

            WriteStatusMetaDataToContainer(configContainer, configWendy);
            WriteSwFunctionsToMetaData(configContainer);

            // Runs after every sub model has written its data so the UID update covers all of it.
            ProfileHelper.UpdateDataMetaDataUid(configContainer);

            //set capture channel names
            var _sts = ProfileHelper.GetStatusMetaData(configContainer);
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(_sts, 1);
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(_sts, 2);
            ProfileHelper.SetStatusMetaData(configContainer, _sts);
            }

        /// <summary>
        /// The header and metadata checks throw before any sub model is read, so a container from
        /// another profile or version leaves the sub models unchanged.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
            {
            AbstractWendyConfig configWendy = config as AbstractWendyConfig;
            AtgContainer configContainer = null;
            if (configWendy != null)
                configContainer = configWendy.ConfigContainer;

            ReadHeaderFromContainer(configContainer);
            ReadMetaDataFromContainer(configContainer);
            ReadStatusManagerFromContainer(configContainer);

            _basicModel.ReadFromContainer(configContainer);
            _input1.ReadFromContainer(configContainer);
            _input2.ReadFromContainer(configContainer);
            DigitalInPins.ReadFromContainer(configContainer);
            _measurement.ReadFromContainer(configContainer);
            _digitalOut1.ReadFromContainer(configContainer);
            _digitalOut2.ReadFromContainer(configContainer);
            _currentOut1.ReadFromContainer(configContainer);
            _currentOut2.ReadFromContainer(configContainer);
            }

        /// <summary>
        /// A new default config is a WendyConfig holding an empty AtgContainer whose Index is 1.
        /// </summary>
        public override IDeviceConfig CreateNewDefaultConfig()
            {
            WendyConfig config = new WendyConfig();
            config.ConfigContainer = new AtgContainer { Index = (UInt16)1 };
            return config;
            }

        /// <summary>
        /// True if any of the nine listed sub models reports changes. The overview model is not
        /// consulted.
        /// </summary>
        public override bool HasChanges => _currentOut1.HasChanges || _currentOut2.HasChanges || _digitalOut1.HasChanges || _digitalOut2.HasChanges ||
                                           _input1.HasChanges || _input2.HasChanges || DigitalInPins.HasChanges || _measurement.HasChanges || _basicModel.HasChanges;


        /// <summary>
        /// Writes fixed values into status block (4, 1) on every save, independent of user
        /// settings: temperature alarm 70 and shutdown 85. Internal state entry 15 gets the
        /// TEMP_ALARM mask with expectation value 0.
        /// </summary>
        private void WriteStatusManagerToContainer(AtgContainer configContainer)
            {
            StatusManager status = configContainer.GetBlock<StatusManager>(4, 1);

            var cusConst = new SystemStateConst();

            status.Temperaturealarm = 70;
            status.Temperatureshutdown = 85;

            status.Internalstate[15].Internalstatusmask = (int)cusConst.TEMP_ALARM;
            status.Internalstate[15].Expectationvalue = 0;


            }

        /// <summary>
        /// Unlike the header and metadata readers, this reader compares none of the status values
        /// written by WriteStatusManagerToContainer. It only calls ProfileHelper.checkInactive.
        /// </summary>
        private void ReadStatusManagerFromContainer(AtgContainer configContainer)
            {
            var cusConst = new SystemStateConst();

            StatusManager status = configContainer.GetBlock<StatusManager>(4, 1);

            ProfileHelper.checkInactive();
            }


        /// <summary>
        /// Stores the profile name, profile version and assembly informational version in block
        /// (10, 1). ReadMetaDataFromContainer later checks the name and version.
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer configContainer)
            {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);
            basisInfo.SetValue("Profile.Name", this.ProfileName);
            basisInfo.SetValue("Profile.Version", this.ProfileVersion);
            var assemblyInfo = new MyAssemblyInfo();
            basisInfo.SetValue("Profile.ConfigurationVersion", assemblyInfo.InformationalVersion);

            //Get Config of STS
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            // Status metadata labels for the combined channel "CC" and its measurement field. The
            // measurement key is written both to the card info value and to the GUI
            // combined-measurement path.
            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("CC")+".TT", "lblCombinedChannel");
            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "MM")+".TT", "lblMeasurement");
            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "MM")+".TT", Measurement.MeasurementKey);
            statusMetaData.SetElement("GUI.Channels.Combined.Measurement.TT", Measurement.MeasurementKey);

            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
            }

        /// <summary>
        /// Virtual so a subclass can relax or extend the check. An exact string mismatch on name or
        /// version throws, naming the failing key.
        /// </summary>
        protected virtual void ReadMetaDataFromContainer(AtgContainer configContainer)
            {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);
            if (basisInfo.GetValue<string>("Profile.Name") != ProfileName)
                {
                throw new ProfileConstandException("Profile.Name");
                }
            if (basisInfo.GetValue<string>("Profile.Version") != ProfileVersion)
                {
                throw new ProfileConstandException("Profile.Version");
                }
            }

        /// <summary>
        /// The block address (25, 0x01, 0x0000) is passed to StatusHelper for the status metadata
        /// layout. Hardware state, configuration version and physical quantities are then added to
        /// the same document before it is stored.
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
            {
            BlockAddress blockAddress = new BlockAddress(25, 0x01, 0x0000);


            BsonDocument mainDoc = ProfileHelper.GetStatusMetaData(configContainer);
            
            StatusHelper.WriteStatusMetaDataToContainer(mainDoc, blockAddress);            

            
            CardInfoMetaData.WriteUserInfoToContainer(mainDoc, config);
            
            mainDoc.SetElement("Data.General.ProfileId1.C", (UInt16)101);

            Profile.OPCData.HardwareState.AddCardInfo(mainDoc, "Data");
            Profile.OPCData.HardwareState.AddHWStateFields(mainDoc, "Data");

            WriteConfigurationVersion(mainDoc);

            // Each channel's physical quantity id is looked up from its input's unit. For example,
            // input 1 limited to mm/s sensors and input 2 to micrometre sensors normally give two
            // different quantity ids.
            WritePhysicalQuantity(mainDoc, "Channel", (UInt16)Units.GetPhysicalQuantity(Input1.UnitId).Id, (UInt16)Units.GetPhysicalQuantity(Input2.UnitId).Id);
            ProfileHelper.SetStatusMetaData(configContainer, mainDoc);
            }

        /// <summary>
        /// Application type 1 and an output valid time of 12 seconds are fixed.
        /// ReadHeaderFromContainer accepts only these exact values.
        /// </summary>
        private void WriteHeaderToContainer(AtgContainer configContainer)
            {
            Header header = configContainer.GetBlock<Header>(17, 1);
            header.Selectedapplicationtype = (ushort)1;
            header.Outputvalidtime_Sec= (ushort)12;

            }

        private void ReadHeaderFromContainer(AtgContainer configContainer)
            {
            Header header = configContainer.GetBlock<Header>(17, 1);
            if (header.Selectedapplicationtype != 1)
                {
                throw new ProfileConstandException("Header.Applicationtype");
                }
            if (header.Outputvalidtime_Sec != 12)
                {
                throw new ProfileConstandException("Header.Outputvalidtime_Sec");
                }
            }


        /// <summary>
        /// Stamps the basic model's LastChange with the current display date and time instead of
        /// setting a flag.
        /// </summary>
        public override void SetHasChanges()
            {
            _basicModel.LastChange = CommonUIInterface.DateAndTime.DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
            }

        /// <summary>
        /// Looks up "lblAbsoluteShaftVibration" in the shared dictionary. The as-cast yields null
        /// if the entry is not a string.
        /// </summary>
        protected override string GetReportProfileNames()
            {
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblAbsoluteShaftVibration"] as string;
            }

        protected override string GetReportProfileId()
            {
            return "lblRptProfile";
            }

        /// <summary>
        /// Factory hook for the digital outputs so subclasses can supply a specialised output
        /// model. The defaults pass all arguments through unchanged.
        /// </summary>
        protected virtual DigitalOutputViewModel CreateMeasurementDigitalOutput(int ChannelNo, IChannelOk measurement,AbstractDigitalInViewModel _feederDI = null, params IMeasurement [] availableFeeder)
            {
            return  new DigitalOutputViewModel(ChannelNo, measurement,_feederDI, availableFeeder);
            }

        /// <summary>
        /// Default digital input model. Overrides must assign DigitalInPins, because
        /// InitSubviewmodels subscribes to it right after this call.
        /// </summary>
        protected virtual void InitDigitalInViewModel()
            {
            DigitalInPins = new WendyDigitalInViewModel()
                {
                Profile = this
                };
            }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }
    }
