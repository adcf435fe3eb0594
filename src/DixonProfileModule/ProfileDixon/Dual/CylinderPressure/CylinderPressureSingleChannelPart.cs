/*
 * Configures cylinder pressure on one channel of the card. The constructor builds four
 * sub-viewmodels in order: sensor input, measurement, analog output and digital output. Container
 * reads and writes go through the part metadata first and then through each sub-viewmodel. The
 * metadata step validates or stamps the channel's profile name and version. Every sub-viewmodel's
 * "HasChanges" notification goes to one handler, which recomputes the part's own HasChanges from
 * all four. Writing always stamps version "0.1", while reading accepts "0.0" or "0.1".
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using DixonBaseInterface;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

using log4net;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using WendyBaseInterface.WendyProfil;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual.CylinderPressure
{
    public class CylinderPressureSingleChannelPart : AbstractCommonSingleChannelPart
    {
        /// <summary>
        /// Written to and compared against the channel's profile part name key in the basis info
        /// block.
        /// </summary>
        public const string PROFILE_PART_NAME = "CylinderPressureSingleChannel";

        /// <summary>
        /// Still accepted when reading, but never written; WriteToContainer stamps
        /// PROFILE_PART_VERSION_0_1 through ProfilePartVersion.
        /// </summary>
        public const string PROFILE_PART_VERSION = "0.0";
        public const string PROFILE_PART_VERSION_0_1 = "0.1";

        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private IDigitalOutputImpactingSourcesSource _digOutImpactSource;
        /// <summary>
        /// Assigned only through the DigitalOutputViewModel setter, so it holds the same object as
        /// the digital output viewmodel.
        /// </summary>
        public override IDigitalOutputImpactingSourcesSource DigOutImpactSource
        {
            get { return _digOutImpactSource; }
            protected set
            {
                _digOutImpactSource = value;
                RaisePropertyChanged("DigOutImpactSource");
            }
        }

        /// <summary>
        /// Same text the factory passes to its base constructor as its label key.
        /// </summary>
        public override string MeasurementKey
        {
            get
            {
                return "lblCylinderPressureSingleChannel";
            }
        }

        protected override string ProfilePartName => PROFILE_PART_NAME;

        protected override string ProfilePartVersion => PROFILE_PART_VERSION_0_1;

        /// <summary>
        /// Exact string comparison: null, empty or any other version returns false, which makes
        /// ReadPartMetaDataFromContainer and the factory's FitsToConfig reject the config.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            return version == PROFILE_PART_VERSION ||
                   version == PROFILE_PART_VERSION_0_1;
        }

        /// <summary>
        /// The metadata check runs first, so a config with a wrong name or version throws before
        /// any sub-viewmodel reads from the container.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer)
        {
            ReadPartMetaDataFromContainer(configContainer);

            SensorInput.ReadFromContainer(configContainer);
            MeasurementViewModel.ReadFromContainer(configContainer);
            _digitalOutputViewModel.ReadFromContainer(configContainer);
            _analogOutputViewModel.ReadFromContainer(configContainer);
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            WritePartMetaDataToContainer(configContainer);

            SensorInput.WriteToContainer(configContainer);
            // Before the measurement is written, its SimManager gets a one-element list holding
            // the analog output's current SelectedSource, so the written measurement reflects the
            // analog output selection at that moment.
            MeasurementViewModel.SimManager.SetSelectedSources(new List<AbstractScalarSource> { _analogOutputViewModel.SelectedSource });
            MeasurementViewModel.WriteToContainer(configContainer);
            _digitalOutputViewModel.WriteToContainer(configContainer);
            _analogOutputViewModel.WriteToContainer(configContainer);
        }

        /// <summary>
        /// Stamps name and version under channel-specific keys, then sets a status metadata element
        /// only for channel 1 or 2; for example ChannelNo 2 sets "Data.General.ProfileId2.C" to 4,
        /// and any other channel number changes only the basis info.
        /// </summary>
        protected override void WritePartMetaDataToContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            string pretfilename = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string pretfileversion = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            basisInfo.SetValue(pretfilename, ProfilePartName);
            basisInfo.SetValue(pretfileversion, ProfilePartVersion);

            BsonDocument statusmetadata = ProfileHelper.GetStatusMetaData(configContainer);

            if (ChannelNo == 1)
            {
                statusmetadata.SetElement("Data.General.ProfileId1.C", (ushort)4);
            }
            else if (ChannelNo == 2)
            {
                statusmetadata.SetElement("Data.General.ProfileId2.C", (ushort)4);
            }

            // The modified status document is handed back to the container through ProfileHelper.
            ProfileHelper.SetStatusMetaData(configContainer, statusmetadata);
        }

        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            string nameKey = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string versionKey = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // Returns before either check, so an inactive device loads without a name or version
            // match.
            if (ProfileHelper.checkInactive())
            {
                // ignore profilename in the case of an unconfigured device
                return;
            }

            // The name is checked before the version, so a config with both wrong reports
            // "ProfileName".
            if (basisInfo.GetValue<string>(nameKey) != ProfilePartName)
            {
                throw new ProfileConstandException("ProfileName");
            }

            if (!IsValidProfileVersion(basisInfo.GetValue<string>(versionKey)))
            {
                throw new ProfileConstandException("ProfileVersion");
            }
        }

        /// <summary>
        /// Order of groups is sensor, measurement, analog output, digital output.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var result = new List<ProfileConfigGroup>();
            result.AddRange(SensorInput.ConfigGroups);
            result.AddRange(MeasurementViewModel.ConfigGroups);
            result.AddRange(_analogOutputViewModel.ConfigGroups);
            result.AddRange(_digitalOutputViewModel.ConfigGroups);

            return result;
        }

        #region InitSubviewmodels

        protected virtual SensorInputViewModel CreateSensorInput()
        {
            // The false flag is passed unchanged to the bypass viewmodel.
            var bypassInput = new BypassAffectsCokViewModel(ChannelNo, false);

            // The filter limits selectable sensors to components whose MeasuringUnitId is exactly
            // "unit_kPa".
            var si = new SensorInputViewModel(ChannelNo, 
                (ChannelEnum)ChannelNo, 
                bypassInput, 
                x => x.MeasuringUnitId == "unit_kPa",null,null);

            // Defaults are applied only when a component database is present; SetOriginals runs
            // after they are assigned, so it sees the defaults.
            if (_componentDatabase != null)
            {
                si.SelectedSensor = _componentDatabase.DefaultComponent.DefaultStaticPressureSensor;
                si.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                si.SetOriginals();
            }
            return si;
        }

        protected virtual CylinderPressureSingleMeasurementViewModel CreateMeasurementViewModel()
        {
            // Takes SensorInput from the property, so CreateSensorInput must already have run.
            return new CylinderPressureSingleMeasurementViewModel(this, SensorInput, ChannelNo);
        }
        public CylinderPressureSingleMeasurementViewModel MeasurementViewModel { get; private set; }

        protected virtual AnalogOutputViewModel CreateSensorAnalogOutput(IScalarMeasurement measurement)
        {
            // The analog output is built over exactly one measurement, the cylinder pressure
            // measurement passed in.
            return new AnalogOutputViewModel(ChannelNo, new IScalarMeasurement[] { measurement});
        }

        protected virtual DigitalOutputViewModel CreateDigitalOutputViewModel(
            CylinderPressureSingleMeasurementViewModel measurement,
            SensorInputViewModel sensorInput,
            AbstractDigitalInViewModel feederDI,
            IBasicOperationModeSettings basicFeeder)
        {
            // Multi-threshold is the only output type enabled; ShowMultipleThresholds stays false.
            DigitalOutputSubparts.OutputSettings sensorSettings = new DigitalOutputSubparts.OutputSettings()
            {
                EnableBandLimitsDigitalOutput = false,
                EnableEnergyInBandLimitsDigitalOutput = false,
                EnableGapVoltageDigitalOutput = false,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = false,
                EnablePeakVueDigitalOutput = false,
                ShowMultipleThresholds = false,
                EnableNotFirstOrderDigitalOutput = false,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = false
            };

            var outputSettings = new DigitalOutputSubparts.OutputSettings[] { sensorSettings };

            return new DigitalOutputViewModel(ChannelNo,  outputSettings, measurement, SensorInput, feederDI, basicFeeder, new IMeasurement[] { measurement });
        }

        public override SensorInputViewModel SensorInput { get; protected set; }


        protected DigitalOutputViewModel _digitalOutputViewModel;
        /// <summary>
        /// The setter also assigns DigOutImpactSource, keeping both properties on the same
        /// instance.
        /// </summary>
        public override DigitalOutputViewModel DigitalOutputViewModel
        {
            get { return _digitalOutputViewModel; }
            protected set 
            { 
                _digitalOutputViewModel = value;
                DigOutImpactSource = value;
            }
        }

        /// <summary>
        /// The order is required: the measurement needs SensorInput, the analog output needs the
        /// measurement, and the digital output needs both.
        /// </summary>
        protected virtual void InitSubviewmodels(AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder )
        {
            SensorInput = CreateSensorInput();
            SensorInput.PropertyChanged += HasChanges_PropertyChanged;

            MeasurementViewModel = CreateMeasurementViewModel();
            MeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;

            _analogOutputViewModel = CreateSensorAnalogOutput(MeasurementViewModel);
            _analogOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            
            DigitalOutputViewModel = CreateDigitalOutputViewModel(MeasurementViewModel, SensorInput, _feederDI, _basicFeeder);

            // manually disable multipliers
            foreach (var multiThresMDOSuVM in DigitalOutputViewModel.DigitalOutputSubparts.OfType<MultiThresholdDigitalOutputSubpartViewModel>())
            {
                multiThresMDOSuVM.ShowMultiplierValue = false;
            }
            DigitalOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            // Default limits are set last, after the digital output and its subparts exist.
            DigitalOutputViewModel.SetDefaultLimits();
        }

        void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // Any single sub-viewmodel with changes makes the whole part report changes; the
                // part becomes clean only when all four are clean.
                HasChanges = _analogOutputViewModel.HasChanges || SensorInput.HasChanges || MeasurementViewModel.HasChanges || _digitalOutputViewModel.HasChanges;
            }
        }
        #endregion
        
        public CylinderPressureSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings _basicFeeder)
            : base(channelNo)
        {
            // The three initialisation steps run in this order, with InitBlockAddress after the
            // sub-viewmodels exist.
            InitDependencies();
            InitSubviewmodels(feederDi, _basicFeeder);
            InitBlockAddress();
        }

        public override bool ShowLimitLevelMultiplier
        {
            get
            {
                return false;
            }
        }

        private AbstractConfigProfile _profile;
        public override AbstractConfigProfile Profile
        {
            get { return _profile; }
            // Pushes the profile only to the analog output and measurement viewmodels; the sensor
            // input and digital output are not given it here.
            set
            {
                _profile = value;
                _analogOutputViewModel.Profile = value;
                MeasurementViewModel.Profile = value;
            }
        }
    }
}
