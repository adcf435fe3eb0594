/*
 * Builds a two-channel combined static profile out of child view models and connects them: sensor
 * inputs, linearizations, a measurement, analog and digital outputs, and digital inputs. The
 * constructor creates them in dependency order. Inputs come first, then the linearizations that
 * each take an input, then the measurement the subclass builds from both, then the outputs that
 * take the measurement. Reading and writing first handle the profile-level blocks (meta data,
 * header, status manager) and then hand the same container to each child in a fixed sequence.
 * Writing ends by rebuilding the status meta data. HasChanges combines the children's flags, and
 * children's HasChanges notifications are re-raised on the profile.
 */
using System;
using System.Collections.Generic;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using CommonUIInterface;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.I18n;
using MyAssemblyInfo = CommonUIInterface.Properties.MyAssemblyInfo;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Output;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using CommonProfileModule.Profile.Dual.DistStat;
using CommonProfileModule.Profile.Linearization;
using log4net;
using System.Reflection;
using Prism.Mvvm;

namespace CommonProfileModule.Profile.DistStatCombined
{
    public abstract partial class AbstractStatCombinedProfile : AbstractWendyConfigProfile
    {
        /// <summary>
        /// Both digital outputs receive this same address in the constructor. Its first two numbers
        /// match the block that WriteStatusManagerToContainer fetches as the StatusManager. It is a
        /// public static field, so every profile instance shares the one object.
        /// </summary>
        public static BlockAddress BA_TemperaturAlarm             = new BlockAddress(4, 1, 32);

        #region fields and properties

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Resolved from the service locator in the constructor; stays null when that resolution
        /// throws, because the exception is only logged.
        /// </summary>
        protected IDatabase                                _componentDatabase;
        private WendyOverviewModel                          _overviewModel;
        private WendyMonitorBasicViewModel                  _basicModel;
        protected SensorInputStaticViewModel               _input1;
        protected SensorInputStaticViewModel               _input2;
        private   LinearizationViewModel                   _linearizationViewModel1;
        private   LinearizationViewModel                   _linearizationViewModel2;
        /// <summary>
        /// Created by the subclass through CreateMeasurement and handed to both analog outputs and
        /// both digital outputs, so all four work against this one instance.
        /// </summary>
        private   AbstractStatCombinedMeasurementViewModel _staticMeasurementModel;
        private   AnalogOutputViewModel                    _currentOut1;
        private   AnalogOutputViewModel                    _currentOut2;
        private   DistStatDigitalOutputViewModel            _digitalOut1;
        private   DistStatDigitalOutputViewModel            _digitalOut2;
        private   AbstractDigitalInViewModel               _digitalInPins;
        private   bool                                     _hasTwoOutChannels;


        public WendyMonitorBasicViewModel BasicSetting
        {
            get
            {
                return _basicModel;
            }
        }

        public LinearizationViewModel Linearization1
        {
            get
            {
                return _linearizationViewModel1;
            }
        }

        public LinearizationViewModel Linearization2
        {
            get
            {
                return _linearizationViewModel2;
            }
        }

        public AnalogOutputViewModel CurrentOut1
        {
            get
            {
                return _currentOut1;
            }
        }

        public AnalogOutputViewModel CurrentOut2
        {
            get
            {
                return _currentOut2;
            }
        }

        public AbstractDigitalInViewModel DigitalInPins
        {
            get
            {
                return _digitalInPins;
            }
        }

        public bool HasTwoOutChannels
        {
            get
            {
                return true;
            }
            set
            {
                _hasTwoOutChannels = value;
            }
        }
        #endregion

        // BlockAddress used in WriteStatusMetaDataToContainer
        private BlockAddress _ba_systemState = new BlockAddress(25, 1, 0);

        #region construction
        public AbstractStatCombinedProfile() 
        {
            // Failing to resolve the database does not abort construction; the error is logged
            // (when error logging is on) and the remaining view models are still built.
            try
            {
                this._componentDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Unable to get dependencies for component database", e);
                }
            }

            this._overviewModel = new WendyOverviewModel(this);
            _overviewModel.Profile = this;

            _basicModel = new WendyMonitorBasicViewModel(new WendyMonitorDeviceType().DisplayName, "ATG-System for A6500-CC");
            _basicModel.Profile = this;

            // CreateSensorInput is abstract and called from the base constructor, so the subclass
            // override runs before the subclass constructor body and cannot rely on fields that
            // body assigns.
            this._input1 = CreateSensorInput(1);
            this._input1.Profile = this;
            this._input2 = CreateSensorInput(2);
            this._input2.Profile = this;
            
            this._digitalInPins = new WendyDigitalInViewModel();
            this._digitalInPins.Profile = this;
            _digitalInPins.HideLimitLevelMultiplier();

            // Each linearization is bound to its own input: channel 1 to input 1 and channel 2 to
            // input 2, both with the combined-channel enum value.
            this._linearizationViewModel1 = new LinearizationViewModel(1, ChannelEnum.ChannelComb, this._input1);
            this._linearizationViewModel1.Profile = this;
            this._linearizationViewModel2 = new LinearizationViewModel(2, ChannelEnum.ChannelComb, this._input2);
            this._linearizationViewModel2.Profile = this;
            
            // Must come after both inputs and linearizations exist because it receives them. The
            // outputs below must in turn come after this line because they receive the
            // measurement.
            this._staticMeasurementModel = CreateMeasurement(_input1, _input2, this._linearizationViewModel1, this._linearizationViewModel2);
            this._staticMeasurementModel.Profile = this;

			this._currentOut1 = new AnalogOutputViewModel(1, _staticMeasurementModel);
			this._currentOut1.Profile = this;

			if (HasTwoOutChannels)
            {
				this._currentOut2 = new AnalogOutputViewModel(2, _staticMeasurementModel);
				this._currentOut2.Profile = this;
            }

            // The two digital outputs differ only in channel number; they share the alarm address,
            // the digital-input model and the measurement.
            this._digitalOut1 = new DistStatDigitalOutputViewModel(1, BA_TemperaturAlarm, _digitalInPins, _staticMeasurementModel);
            this._digitalOut1.Profile = this;

            if (HasTwoOutChannels)
            {
                this._digitalOut2 = new DistStatDigitalOutputViewModel(2, BA_TemperaturAlarm, _digitalInPins, _staticMeasurementModel);
                this._digitalOut2.Profile = this;
            }

			// Each child's PropertyChanged is routed to one handler, which re-raises only
			// HasChanges. A child not subscribed here would not update the profile's HasChanges
			// binding.
			_basicModel.PropertyChanged += HasChanges_PropertyChanged;
            
            _input1.PropertyChanged += HasChanges_PropertyChanged;
            _input2.PropertyChanged += HasChanges_PropertyChanged;
            
            _linearizationViewModel1.PropertyChanged += HasChanges_PropertyChanged;
            _linearizationViewModel2.PropertyChanged += HasChanges_PropertyChanged;
            
            _digitalInPins.PropertyChanged += HasChanges_PropertyChanged;

            _staticMeasurementModel.PropertyChanged += HasChanges_PropertyChanged;
            
            _currentOut1.PropertyChanged += HasChanges_PropertyChanged;
            if (HasTwoOutChannels)
            {
                _currentOut2.PropertyChanged += HasChanges_PropertyChanged;
            }
            
            _digitalOut1.PropertyChanged += HasChanges_PropertyChanged;
            if (HasTwoOutChannels)
            {
                _digitalOut2.PropertyChanged += HasChanges_PropertyChanged;
            }

            // Runs after all subscriptions are in place, so any HasChanges notification raised
            // during this call reaches the profile handler. It feeds the measurement's own begin
            // and end back in, with 0 as the third argument.
            _staticMeasurementModel.UpdateMeasuringRange(_staticMeasurementModel.MeasuringBegin, _staticMeasurementModel.MeasuringEnd, 0);

            // Default limits are set after the measuring range update, and AdjustToEvaluation runs
            // last. Moving these calls changes which measurement state each of them sees.
            _digitalOut1.SetDefaultLimits();
            _digitalOut2.SetDefaultLimits();

            _staticMeasurementModel.AdjustToEvaluation();
        }
        #endregion construction

        /// <summary>
        /// Any other property name is ignored. The profile does not pass on the child's value; the
        /// re-raised HasChanges makes listeners query the profile getter, which ORs all children
        /// again.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            if (e.PropertyName == nameof(HasChanges))
            {
                this.RaisePropertyChanged(nameof(HasChanges));
            }
        }

        /// <summary>
        /// The returned list keeps this order: overview, basic, inputs, linearizations,
        /// measurement, analog outputs, digital outputs, digital inputs. The overview model appears
        /// only here; it takes no part in reading, writing or HasChanges.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> e = new List<ProfileConfigGroup>();

            e.AddRange(this._overviewModel.ConfigGroups);
            e.AddRange(this._basicModel.ConfigGroups);
            e.AddRange(this._input1.ConfigGroups);
            e.AddRange(this._input2.ConfigGroups);
            e.AddRange(this._linearizationViewModel1.ConfigGroups);
            e.AddRange(this._linearizationViewModel2.ConfigGroups);
            e.AddRange(this._staticMeasurementModel.ConfigGroups);
            e.AddRange(this._currentOut1.ConfigGroups);
            if (HasTwoOutChannels)
            {
                e.AddRange(this._currentOut2.ConfigGroups);
            }
            e.AddRange(this._digitalOut1.ConfigGroups);
            if (HasTwoOutChannels)
            {
                e.AddRange(this._digitalOut2.ConfigGroups);
            }
            e.AddRange(this._digitalInPins.ConfigGroups);
            
            return e;
        }
           
        /// <summary>
        /// The container is taken from config only when config is an AbstractWendyConfig; otherwise
        /// null is passed on to every step below.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            AtgContainer configContainer = null;
            if (wendyConfig != null)
            {
                configContainer = wendyConfig.ConfigContainer;
            }

            // Name, version and header constants are checked before any child is read. A mismatch
            // throws ProfileConstandException and leaves every child view model untouched.
            ReadMetaDataFromContainer(configContainer);
            ReadHeaderFromContainer(configContainer);
            ReadStatusManagerFromContainer(configContainer);
            this._basicModel.ReadFromContainer(configContainer);
            this._input1.ReadFromContainer(configContainer);
            this._input2.ReadFromContainer(configContainer);
            this._linearizationViewModel1.ReadFromContainer(configContainer);
            this._linearizationViewModel2.ReadFromContainer(configContainer);
            this._staticMeasurementModel.ReadFromContainer(configContainer);
            // Digital inputs are read before the digital outputs that hold a reference to the
            // digital-input model.
            this._digitalInPins.ReadFromContainer(configContainer);
            this._digitalOut1.ReadFromContainer(configContainer);
            if (HasTwoOutChannels)
            {
                this._digitalOut2.ReadFromContainer(configContainer);
            }
            this._currentOut1.ReadFromContainer(configContainer);
            if (HasTwoOutChannels)
            {
                this._currentOut2.ReadFromContainer(configContainer);
            }
        }

        /// <summary>
        /// Writes the profile-level blocks first, then each child, then the status meta data. The
        /// status meta data step reads Input1 and Input2 unit ids at that point, after the inputs
        /// have been written.
        /// </summary>
        public override void WriteToContainer(IDeviceConfig config)
        {
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            AtgContainer configContainer = null;
            if (wendyConfig != null)
            {
                configContainer = wendyConfig.ConfigContainer;
            }

            WriteMetaDataToContainer(configContainer);
            WriteHeaderToContainer(configContainer);
            WriteStatusManagerToContainer(configContainer);
            this._basicModel.WriteToContainer(configContainer);
            this._input1.WriteToContainer(configContainer);
            this._input2.WriteToContainer(configContainer);
            this._linearizationViewModel1.WriteToContainer(configContainer);
            this._linearizationViewModel2.WriteToContainer(configContainer);
            // Unlike ReadFromContainer, digital inputs are written here before the measurement,
            // while reading handles the measurement first.
            this._digitalInPins.WriteToContainer(configContainer);
            this._staticMeasurementModel.WriteToContainer(configContainer);
            this._digitalOut1.WriteToContainer(configContainer);
            if (HasTwoOutChannels)
            {
                this._digitalOut2.WriteToContainer(configContainer);
            }
            this._currentOut1.WriteToContainer(configContainer);
            if (HasTwoOutChannels)
            {
                this._currentOut2.WriteToContainer(configContainer);
            }

            // wendyConfig, which is null when config was not an AbstractWendyConfig, is passed on
            // as the config used for the card user info.
            WriteStatusMetaDataToContainer(configContainer, wendyConfig);
            WriteSwFunctionsToMetaData(configContainer);
            ProfileHelper.UpdateDataMetaDataUid(configContainer);

            // The status meta data is fetched again after the previous step stored it. Channels 1
            // and 2 are both marked through UpdataChannelInfoChannelOk, and the document is then
            // stored back.
            var m = ProfileHelper.GetStatusMetaData(configContainer);
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(m, 1);
            CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk(m, 2);
            ProfileHelper.SetStatusMetaData(configContainer, m);
        }

        /// <summary>
        /// Nothing here depends on the view models. The alarm threshold 70 and shutdown threshold
        /// 85 and internal state entry 15 are written on every save, whatever was read before.
        /// </summary>
        private void WriteStatusManagerToContainer(AtgContainer configContainer)
        {
            SystemStateConst ssc = new SystemStateConst();
            StatusManager statusManager = configContainer.GetBlock<StatusManager>(4, 1);
            
            statusManager.Temperaturealarm = 70f;
            statusManager.Temperatureshutdown = 85f;
            //The advanced internal state TEMP_ALARM should be take into the warn flag of the device state
            statusManager.Internalstate[15].Internalstatusmask  = (int)ssc.TEMP_ALARM;
            statusManager.Internalstate[15].Expectationvalue = 0;   //Temperature alarm status should have been reset
        }
        
        private void ReadStatusManagerFromContainer(AtgContainer configContainer)
        {
            StatusManager statusManager = configContainer.GetBlock<StatusManager>(4, 1);

            ProfileHelper.checkInactive();
        }

        /// <summary>
        /// All helpers change one document taken from GetStatusMetaData, and it is stored once at
        /// the end with SetStatusMetaData. An early return or exception between the two would leave
        /// the stored meta data unchanged.
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            StatusHelper.WriteStatusMetaDataToContainer(statusMetaData, _ba_systemState, null);
            DcVoltagesHelper.WriteMetaDataDcVoltagesToContainer(statusMetaData, 38);
            IntersectionPointHelper.WriteMetaDataIntersectionPointToContainer(statusMetaData);
            WendyProfileModule.BasicMetaData.CardInfoMetaData.WriteUserInfoToContainer(statusMetaData, config);

            // Cast to UInt16 so the stored element has a 16-bit type instead of the default int.
            statusMetaData.SetElement("Data.General.ProfileId1.C", (UInt16)102);

            OPCData.HardwareState.AddCardInfo(statusMetaData, "Data");
            OPCData.HardwareState.AddHWStateFields(statusMetaData, "Data");

            WriteConfigurationVersion(statusMetaData);
            
            // Each channel's physical quantity id is looked up from that input's current unit id.
            // For example, two inputs with the same unit id get the same quantity id on both
            // channel entries.
            WritePhysicalQuantity(statusMetaData, "Channel", (UInt16)Units.GetPhysicalQuantity(Input1.UnitId).Id, (UInt16)Units.GetPhysicalQuantity(Input2.UnitId).Id);

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
            
        }

        /// <summary>
        /// Rejects a container from another profile. Profile.Name and Profile.Version must equal
        /// this profile's values exactly (ordinal string comparison), otherwise the exception names
        /// the key that failed.
        /// </summary>
        private void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo metaData = configContainer.GetBlock<BasisInfo>(10, 1);

            if (metaData.GetValue<String>("Profile.Name") != this.ProfileName)
            {
                throw new ProfileConstandException("Profile.Name");
            }

            if (metaData.GetValue<String>("Profile.Version") != this.ProfileVersion)
            {
                throw new ProfileConstandException("Profile.Version");
            }
        }

        /// <summary>
        /// Name and version are checked again by ReadMetaDataFromContainer; the configuration
        /// version from the assembly info is stored but not checked on read.
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            BasisInfo metaData = configContainer.GetBlock<BasisInfo>(10, 1);

            metaData.SetValue("Profile.Name", this.ProfileName);
            metaData.SetValue("Profile.Version", this.ProfileVersion);
            var assemblyInfo = new MyAssemblyInfo();
            metaData.SetValue("Profile.ConfigurationVersion", assemblyInfo.InformationalVersion);
            
            //Updating the device information tags
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            // The combined group and channels 1 and 2 get fixed label keys. The measurement
            // entries use MeasurementViewModel.MeasurementKey instead, so their text comes from
            // whichever measurement the subclass created.
            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("CC") + ".TT", "lblCombinedChannel");
            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC","MM") + ".TT", "lblMeasurement");
            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC","MM") + ".TT", MeasurementViewModel.MeasurementKey);
            statusMetaData.SetElement("GUI.Channels.Combined.Measurement.TT", MeasurementViewModel.MeasurementKey);
            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
            statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        /// <summary>
        /// Accepts only application type 1 and output valid time 12, the same constants
        /// WriteHeaderToContainer sets, so a container saved by this profile and left unchanged
        /// passes.
        /// </summary>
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

        private void WriteHeaderToContainer(AtgContainer configContainer)
        {
            Header header = configContainer.GetBlock<Header>(17, 1);
            header.Selectedapplicationtype = (UInt16)1;
            header.Outputvalidtime_Sec = (UInt16)12;
        }

        /// <summary>
        /// The container starts empty with index 1; profile blocks are filled only when
        /// WriteToContainer is called with this config.
        /// </summary>
        public override IDeviceConfig CreateNewDefaultConfig()
        {
            WendyConfig config = new WendyConfig();
            config.ConfigContainer = new AtgContainer();
            config.ConfigContainer.Index = 1;
            return config;
        }

        /// <summary>
        /// True as soon as any child reports changes; the second analog and digital outputs are
        /// asked only while HasTwoOutChannels is true. The overview model is not consulted.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                return this._currentOut1.HasChanges ||
                    (HasTwoOutChannels && this._currentOut2.HasChanges) ||
                    this._digitalOut1.HasChanges ||
                    (HasTwoOutChannels && this._digitalOut2.HasChanges) ||
                    this._input1.HasChanges ||
                    this._input2.HasChanges ||
                    this._linearizationViewModel1.HasChanges ||
                    this._linearizationViewModel2.HasChanges ||
                    this._digitalInPins.HasChanges ||
                    this._staticMeasurementModel.HasChanges ||
                    this._basicModel.HasChanges;
            }
        }

        public AbstractStatCombinedMeasurementViewModel MeasurementViewModel
        {
            get
            {
                return this._staticMeasurementModel;
            }
        }

        public DistStatDigitalOutputViewModel DigitalOut1
        {
            get
            {
                return this._digitalOut1;
            }
        }

        public DistStatDigitalOutputViewModel DigitalOut2
        {
            get
            {
                return this._digitalOut2;
            }
        }

        /// <summary>
        /// Assigning a new input here does not rebuild the linearization, measurement or change
        /// subscription that the constructor built from the previous input.
        /// </summary>
        public SensorInputStaticViewModel Input1
        {
            get
            {
                return this._input1;
            }
            set
            {
                this._input1 = value;
            }
        }

        public SensorInputStaticViewModel Input2
        {
            get
            {
                return this._input2;
            }
            set
            {
                this._input2 = value;
            }
        }

        /// <inheritdoc />
        public override IConfigurableDevice EditorDeviceContext
        {
            get
            {
                return base.EditorDeviceContext;
            }
            // Only the two linearizations and the measurement receive the context before it is
            // stored in the base; the other children are not updated.
            set
            {
                this._linearizationViewModel1.EditorDeviceContext = value;
                this._linearizationViewModel2.EditorDeviceContext = value;
                this._staticMeasurementModel.EditorDeviceContext = value;
                base.EditorDeviceContext = value;
            }
        }

        #region public methods

        /// <summary>
        /// Records the current display date and time as LastChange on the basic model instead of
        /// setting a flag; HasChanges still comes from the children.
        /// </summary>
        public override void SetHasChanges()
        {
            this._basicModel.LastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
        }

        #endregion public methods

        /// <summary>
        /// Called once from the base constructor after both inputs and linearizations exist. The
        /// returned model is then shared by every analog and digital output.
        /// </summary>
        protected abstract AbstractStatCombinedMeasurementViewModel CreateMeasurement( ISensorInput input1, ISensorInput input2, LinearizationViewModel linViewModel1, LinearizationViewModel linViewModel2);
        protected abstract SensorInputStaticViewModel CreateSensorInput(int channelNo);
    }
}
