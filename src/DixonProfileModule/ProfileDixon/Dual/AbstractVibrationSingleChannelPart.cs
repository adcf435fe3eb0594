/*
 * Provides the shared base for one vibration channel of a dual-channel profile, built from four
 * sub-view-models: sensor input, measurement, analog output and digital output. The constructor
 * builds them through abstract or virtual factory methods, in an order where each one receives the
 * ones created before it. Each is wired so that its HasChanges is combined into the part's own
 * HasChanges. Profile, editor context, configuration groups and container reads and writes fan out
 * to the sub-view-models in a fixed order, with profile name and version metadata handled first.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using WendyProfileModule.Interfaces;
using System;
using System.Collections.Generic;
using DixonProfileModule.Interfaces;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Dual
{
    /// <summary>
    /// Derived classes supply the concrete sensor input and measurement through the two abstract
    /// factory methods.
    /// </summary>
    public abstract class AbstractVibrationSingleChannelPart : AbstractCommonSingleChannelPart
    {
        protected DigitalOutputViewModel _digitalOutputViewModel;
        private AbstractConfigProfile _profile;

        public override SensorInputViewModel SensorInput
        {
            get;
            protected set;
        }

        public AbstractVibrationMeasurementViewModel MeasurementViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Setting the digital output view model also sets DigOutImpactSource to the same object,
        /// so the two properties always refer to one instance.
        /// </summary>
        public override DigitalOutputViewModel DigitalOutputViewModel
        {
            get => _digitalOutputViewModel;
            protected set
            {
                _digitalOutputViewModel = value;
                DigOutImpactSource = value;
            }
        }

        public override IDigitalOutputImpactingSourcesSource DigOutImpactSource { get; protected set; }

        protected abstract SensorInputViewModel CreateSensorInput();

        protected abstract AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput);

        /// <summary>
        /// By default the analog output for this channel is fed by this single measurement.
        /// </summary>
        protected virtual AnalogOutputViewModel CreateSensorAnalogOutput(IScalarMeasurement measurement) =>
            new AnalogOutputViewModel(
                this.ChannelNo,
                new IScalarMeasurement []
                {
                    measurement
                });

        /// <summary>
        /// Every digital output feature flag is switched on here. Derived classes override this
        /// method to offer fewer output kinds.
        /// </summary>
        protected virtual DigitalOutputViewModel CreateDigitalOutputViewModel(AbstractVibrationMeasurementViewModel measurement, SensorInputViewModel sensorInput, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
        {
            OutputSettings outputSettings = new OutputSettings()
            {
                EnableBandLimitsDigitalOutput = true,
                EnableEnergyInBandLimitsDigitalOutput = true,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = true,
                EnablePeakVueDigitalOutput = true,
                ShowMultipleThresholds = true,
                EnableNotFirstOrderDigitalOutput = true,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = true
            };
            return new DigitalOutputViewModel(
                this.ChannelNo,
                new OutputSettings[]
                {
                    outputSettings
                },
                measurement,
                sensorInput,
                feederDi,
                basicFeeder,
                new IMeasurement[] { measurement }
                );
        }

        /// <summary>
        /// Order matters here. The measurement needs the sensor input, the analog output needs the
        /// measurement, and the digital output needs both. Each one is subscribed to change
        /// tracking right after it is created.
        /// </summary>
        protected virtual void InitSubviewmodels(AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            SensorInput = CreateSensorInput();
            SensorInput.PropertyChanged += HasChanges_PropertyChanged;
            MeasurementViewModel = CreateMeasurement(SensorInput);
            MeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _analogOutputViewModel = CreateSensorAnalogOutput(MeasurementViewModel);
            _analogOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            DigitalOutputViewModel = CreateDigitalOutputViewModel(MeasurementViewModel, SensorInput, _feederDI, _basicFeeder);
            // The event is hooked through the backing field that the DigitalOutputViewModel setter
            // has just assigned.
            _digitalOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;

            //Set default values
            MeasurementViewModel.MeasuringRange = MeasurementViewModel.MRangeMax;
            // Default limits are set only after all four sub-view-models exist and after the
            // measuring range has been set to its maximum.
            _digitalOutputViewModel.SetDefaultLimits();
        }

        /// <summary>
        /// Only HasChanges notifications matter. The part's flag becomes true if any of the four
        /// sub-view-models reports changes, and false only when all four report none.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HasChanges))
            {
                HasChanges = _analogOutputViewModel.HasChanges || SensorInput.HasChanges || MeasurementViewModel.HasChanges || _digitalOutputViewModel.HasChanges;
            }
        }

        /// <summary>
        /// The virtual and abstract init methods run here, inside the base constructor. Any derived
        /// override therefore executes before the derived constructor body, and cannot rely on
        /// fields that body assigns.
        /// </summary>
        public AbstractVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDI, IBasicOperationModeSettings _basicFeeder)
            : base(channelNo)
        {
            InitDependencies();
            InitSubviewmodels(feederDI, _basicFeeder);

            InitBlockAddress();
        }

        /// <summary>
        /// Writes this part's name and version into BasisInfo at the channel-specific paths. It
        /// then sets the ProfileId flag in the status metadata for channel 1 or 2. Any other
        /// channel number leaves the status document unchanged, but it is still written back.
        /// </summary>
        protected override void WritePartMetaDataToContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            String profileNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String profileVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            basisInfo.SetValue(profileNamePath, ProfilePartName);
            basisInfo.SetValue(profileVersionPath, ProfilePartVersion);
            var bsonStatusDocument = ProfileHelper.GetStatusMetaData(configContainer);

            if (ChannelNo == 1)
            {
                bsonStatusDocument.SetElement("Data.General.ProfileId1.C", (ushort)1);
            }
            else if (ChannelNo == 2)
            {
                bsonStatusDocument.SetElement("Data.General.ProfileId2.C", (ushort)1);
            }

            ProfileHelper.SetStatusMetaData(configContainer, bsonStatusDocument);
        }

        /// <summary>
        /// Checks that the container was written by the same profile part and version. When
        /// ProfileHelper.checkInactive() returns true, the check is skipped entirely.
        /// </summary>
        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            String profileNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String profileVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // A name mismatch throws before the version is compared, so the exception names only
            // the first field that differs.
            if (basisInfo.GetValue<String>(profileNamePath) != ProfilePartName)
                throw new ProfileConstandException("ProfileName");
            if (basisInfo.GetValue<String>(profileVersionPath) != ProfilePartVersion)
                throw new ProfileConstandException("ProfileVersion");
        }

        /// <summary>
        /// Metadata is written first. The analog output's selected source is then set as the
        /// measurement's simulation source before the measurement writes. The cast requires that
        /// source to be an AbstractScalarSource.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer)
        {
            WritePartMetaDataToContainer(configContainer);
            SensorInput.WriteToContainer(configContainer);
            this.MeasurementViewModel.SimManager.SetSelectedSources(new List<AbstractScalarSource>(){(AbstractScalarSource)_analogOutputViewModel.SelectedSource});
            this.MeasurementViewModel.WriteToContainer(configContainer);
            _digitalOutputViewModel.WriteToContainer(configContainer);
            _analogOutputViewModel.WriteToContainer(configContainer);
        }

        /// <summary>
        /// Reads in the same order as writing, minus the simulation step. A failed metadata check
        /// throws before any sub-view-model has read anything.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer)
        {
            ReadPartMetaDataFromContainer(configContainer);
            SensorInput.ReadFromContainer(configContainer);
            MeasurementViewModel.ReadFromContainer(configContainer);
            _digitalOutputViewModel.ReadFromContainer(configContainer);
            _analogOutputViewModel.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Groups are concatenated in the order sensor, measurement, analog output, digital output,
        /// and that order is the order the caller receives.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();
            configGroups.AddRange(SensorInput.ConfigGroups);
            configGroups.AddRange(MeasurementViewModel.ConfigGroups);
            configGroups.AddRange(_analogOutputViewModel.ConfigGroups);
            configGroups.AddRange(_digitalOutputViewModel.ConfigGroups);
            return configGroups;
        }

        /// <summary>
        /// The digital output gets the new device context before the base class stores it. The
        /// getter returns only the base value.
        /// </summary>
        public override IConfigurableDevice EditorDeviceContext
        {
            get { return base.EditorDeviceContext; }
            set
            {
                this._digitalOutputViewModel.EditorDeviceContext = value;
                base.EditorDeviceContext = value;
            }
        }

        /// <summary>
        /// A new profile is passed to all four sub-view-models. The measurement view model uses it
        /// to hook key-function changes when it is a dual profile.
        /// </summary>
        public override AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                _profile = value;
                SensorInput.Profile = value;
                MeasurementViewModel.Profile = value;
                _digitalOutputViewModel.Profile = value;
                _analogOutputViewModel.Profile = value;
            }
        }
    }

    /// <summary>
    /// Adds nothing of its own: it only passes the module key, display name and profile part name
    /// and version to the common factory base.
    /// </summary>
    public abstract class AbstractVibrationSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        protected AbstractVibrationSingleChannelPartFactory(String moduleKey, String displayNameId, String profilePartName, String profilePartVersion) : base(moduleKey,displayNameId, profilePartName, profilePartVersion)
        {
            
        }
    }
}
