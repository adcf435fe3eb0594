/*
 * Builds one eccentricity channel out of five view models: a sensor input, a linearization, an
 * eccentricity measurement, an analog output and a digital output. Each of these is fed by the
 * ones created before it. The constructor builds that chain. It also subscribes to each part's
 * PropertyChanged so their HasChanges flags roll up into the part's own flag. It ends by
 * initialising block addresses and default limits. Reading and writing a configuration container
 * first deals with the per-channel name and version in the BasisInfo block, then passes the
 * container to each sub view model. Setting Profile or EditorDeviceContext forwards the value to a
 * subset of the sub view models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonProfileModule.Profile.Linearization;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using log4net;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;

namespace CommonProfileModule.Profile.Dual.Eccentricity
{
    [I18N("CommonProfileModule")]
    public class EccentricitySingleChannelPart : AbstractCommonSingleChannelPart
    {
        /// <summary>
        /// Written as the profile part name and accepted on read, together with the class name
        /// itself; the factory matches the same string.
        /// </summary>
        public const string PROFILE_PART_NAME = "WendyEccentricity";
        
        /// <summary>
        /// Versions 0.0, 0.1 and 0.2 are all accepted when reading, but only 0.2 is ever written
        /// back through ProfilePartVersion.
        /// </summary>
        public const string PROFILE_PART_VERSION = "0.0";
        public const string PROFILE_PART_VERSION_0_1 = "0.1";
        public const string PROFILE_PART_VERSION_0_2 = "0.2";        
                        
        private SensorInputStaticViewModel _sensorInputViewModel;
        private LinearizationViewModel _linearizationInputViewModel;
        private EccentricityMeasurementViewModel _eccentricityMeasurementViewModel;
        private DigitalOutputViewModel _digitalOutputViewModel;
        private AbstractConfigProfile _profile;

        public LinearizationViewModel Linearization
        {
            get { return (_linearizationInputViewModel); }
        }
        
        public DigitalOutputViewModel DigitalOutput
        {
            get { return (_digitalOutputViewModel); }
        }

        /// <summary>
        /// This constructor only fixes the channel to 1; none of the sub view models are created,
        /// so all view model fields stay null.
        /// </summary>
        public EccentricitySingleChannelPart() : base(1)
        {
        }

        public EccentricitySingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi) : base(channelNo)
        {
            // SENSOR
            try
            {
                // If the lookup throws, the failure is only logged, and the sensor defaults below
                // are skipped whenever the database is still null.
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Unable to get component database", exception);
                }
            }

            // The filter admits only AbstractEddyCurrentSensor components, and the channel byte is
            // cast straight to ChannelEnum, so it must match an enum value.
            _sensorInputViewModel = new SensorInputStaticViewModel(this.ChannelNo, (ChannelEnum) this.ChannelNo, x => x is AbstractEddyCurrentSensor, null, null);

            if(_componentDatabase!=null)
            {
                // Defaults are applied only when a database is available, and SetOriginals is
                // called after all three of them are set.
                _sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                _sensorInputViewModel.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                _sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                _sensorInputViewModel.SetOriginals();
            }

            // Construction order matters: linearization takes the sensor input, the measurement
            // takes both, and the analog and digital outputs take the measurement.
            _linearizationInputViewModel = new LinearizationViewModel(this.ChannelNo, (ChannelEnum) this.ChannelNo, _sensorInputViewModel);
            _eccentricityMeasurementViewModel = new EccentricityMeasurementViewModel(this, _sensorInputViewModel, this.ChannelNo, _linearizationInputViewModel);
            _analogOutputViewModel = new AnalogOutputViewModel(this.ChannelNo, new IScalarMeasurement[] { _eccentricityMeasurementViewModel });
            // Fixed limits of -1000 to 1000 are stored even though fixed range limits are switched
            // off here.
            _analogOutputViewModel.UseFixRangeLimits = false;
            _analogOutputViewModel.FixMinimum = -1000;
            _analogOutputViewModel.FixMaximum = 1000;
            _digitalOutputViewModel = new DigitalOutputViewModel(this.ChannelNo, _eccentricityMeasurementViewModel, _feederDi, new IMeasurement[] { _eccentricityMeasurementViewModel });
        
            // Hides the multiplier on every simple threshold subpart, consistent with
            // ShowLimitLevelMultiplier returning false for this part.
            foreach (var simpleTh in _digitalOutputViewModel.DigitalOutputSubparts.OfType<SimpleThresholdDigitalOutputSubpartViewModel>())
                simpleTh.ShowMultiplierValue = false;

            // All five view models notify through one handler, which only reacts to the HasChanges
            // property.
            _analogOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _sensorInputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _eccentricityMeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _digitalOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _linearizationInputViewModel.PropertyChanged += HasChanges_PropertyChanged;

            // Runs only after every sub view model exists; the digital output's default limits are
            // set last.
            InitBlockAddress();
            _digitalOutputViewModel.SetDefaultLimits();
        }

        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // Recomputed as an OR over four parts whenever a subscribed part reports
                // HasChanges; for example, sensor true with the others false gives true.
                this.HasChanges = _analogOutputViewModel.HasChanges || _sensorInputViewModel.HasChanges || _eccentricityMeasurementViewModel.HasChanges || _digitalOutputViewModel.HasChanges;
            }
        }

        public SensorInputStaticViewModel SensorInput
        {
            get { return _sensorInputViewModel; }
        }

        public DigitalOutputViewModel DigitalOutputViewModel
        {
            get { return _digitalOutputViewModel; }
        }

        public EccentricityMeasurementViewModel MeasurementViewModel
        {
            get { return _eccentricityMeasurementViewModel; }
        }

        /// <summary>
        /// Groups appear in the order sensor, linearization, measurement, analog output, digital
        /// output, and the linearization groups are included only in developer mode.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var configGroups = new List<ProfileConfigGroup>();

            configGroups.AddRange(_sensorInputViewModel.ConfigGroups);
             if(ProfileHelper.DeveloperModeActive())
                configGroups.AddRange(_linearizationInputViewModel.ConfigGroups);
            configGroups.AddRange(_eccentricityMeasurementViewModel.ConfigGroups);
            configGroups.AddRange(_analogOutputViewModel.ConfigGroups);
            configGroups.AddRange(_digitalOutputViewModel.ConfigGroups);

            return configGroups;
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            // The basis info is checked first, so a wrong name or version throws before any sub
            // view model reads from the container.
            ReadBasisInfoFromContainer(configContainer);
            // SENSOR
            _sensorInputViewModel.ReadFromContainer(configContainer);
            _eccentricityMeasurementViewModel.ReadFromContainer(configContainer);
            _linearizationInputViewModel.ReadFromContainer(configContainer);
            _digitalOutputViewModel.ReadFromContainer(configContainer);
            _analogOutputViewModel.ReadFromContainer(configContainer);
        }

        private void ReadBasisInfoFromContainer(AtgContainer configContainer)
        {
            var profileName = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            var profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);            

            // A missing name path throws ProfileLoadException; a present but unknown name throws
            // ProfileConstandException.
            if (profileName.PathExist(profilePartNamePath))
            {
                if (profileName.GetValue<string>(profilePartNamePath) != ProfilePartName &&
                    profileName.GetValue<string>(profilePartNamePath) != nameof(EccentricitySingleChannelPart)) 
                    throw new ProfileConstandException("ProfileName");
            }
            else
            {
                throw new ProfileLoadException("Profile name missing: " + PROFILE_PART_NAME);
            }

            // Presence and value are both taken from the per-channel version path.
            if (profileName.PathExist(profilePartVersionPath))
            {
                // Any stored version other than 0.0, 0.1 or 0.2 throws ProfileConstandException.
                if (profileName.GetValue<string>(profilePartVersionPath) != PROFILE_PART_VERSION &&
                    profileName.GetValue<string>(profilePartVersionPath) != PROFILE_PART_VERSION_0_1 &&
                    profileName.GetValue<string>(profilePartVersionPath) != PROFILE_PART_VERSION_0_2) 
                    throw new ProfileConstandException("ProfileVersion");
            }
            else
            {
                // The message always names 0.2, whichever version was expected.
                throw new ProfileLoadException("Profile version missing: " + "0.2");
            }
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {            
            var profileName = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // Name and version go under the per-channel paths, so channel 2 writes its own entries
            // without touching channel 1's.
            profileName.SetValue(AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo), ProfilePartName);
            profileName.SetValue(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo), ProfilePartVersion);           

            // Metadata is fetched, modified and stored back; profile ID 0x0003 is set only for
            // channel 1 or 2, while any other channel still writes the metadata unchanged.
            var md = ProfileHelper.GetStatusMetaData(configContainer);
            if (ChannelNo == 1)
            {
                md.SetElement("Data.General.ProfileId1.C", (ushort)0x0003);                
            }
            else if (ChannelNo == 2)
            {
                md.SetElement("Data.General.ProfileId2.C", (ushort)0x0003);                
            }
            ProfileHelper.SetStatusMetaData(configContainer, md);            
                                     

            // Write order differs from read order: linearization is written before the measurement
            // here but read after it.
            _sensorInputViewModel.WriteToContainer(configContainer);
            _linearizationInputViewModel.WriteToContainer(configContainer);
            _eccentricityMeasurementViewModel.WriteToContainer(configContainer);            
            _digitalOutputViewModel.WriteToContainer(configContainer);            
            _analogOutputViewModel.WriteToContainer(configContainer);
        }

        public override string MeasurementKey => "lblEccentricity";

        /// <summary>
        /// The context is forwarded only to the linearization and the measurement before the base
        /// stores it.
        /// </summary>
        public override IConfigurableDevice EditorDeviceContext
        {
            get { return base.EditorDeviceContext; }
            set
            {
                _linearizationInputViewModel.EditorDeviceContext = value;
                _eccentricityMeasurementViewModel.EditorDeviceContext = value;
                base.EditorDeviceContext = value;
            }
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new EccentricitySingleChannelSetupViewModel(this);
        }

        protected override string ProfilePartName => PROFILE_PART_NAME;
        protected override string ProfilePartVersion => PROFILE_PART_VERSION_0_2;

        public override bool ShowLimitLevelMultiplier
        {
            get { return false; }
        }

        /// <summary>
        /// The profile is forwarded to the sensor, measurement, digital and analog view models; the
        /// linearization is not given it.
        /// </summary>
        override public AbstractConfigProfile Profile
        {
            get => _profile;
            set
            {
                _profile = value;
                _sensorInputViewModel.Profile = value;
                _eccentricityMeasurementViewModel.Profile = value;
                _digitalOutputViewModel.Profile = value;
                _analogOutputViewModel.Profile = value;
            }
        }


        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
