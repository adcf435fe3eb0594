/*
 * Holds and saves the eccentricity settings for one channel, made up of a sensor input,
 * linearization, measurement, analog output and digital output view model. All five are built
 * together, and only when a feeder digital input is supplied. ReadFromContainer and
 * WriteToContainer pass one container through each sub view model in a fixed order, after first
 * checking or writing the channel's profile part name and version in the basis info block. The sub
 * view models' HasChanges flags are combined into the part's own HasChanges through
 * PropertyChanged. The Profile and EditorDeviceContext setters pass their value on to the sub view
 * models, so they assume those view models exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.Output;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.Linearization;
using log4net;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual.Eccentricity
{
    [I18N("DixonProfileModule")]
    public class EccentricitySingleChannelPart : AbstractCommonOpModeSingleChannelPart
    {
        /// <summary>
        /// Reading accepts both version constants through IsValidProfileVersion, but writing always
        /// stamps PROFILE_PART_VERSION_0_1, because that is what ProfilePartVersion returns.
        /// </summary>
        public const string PROFILE_PART_NAME = "DixonEccentricity";
        public const string PROFILE_PART_VERSION = "0.0";
        public const string PROFILE_PART_VERSION_0_1 = "0.1";

        private DigitalOutputViewModel _digitalOutputViewModel;

        public LinearizationViewModel Linearization { get; private set; }

        public override DigitalOutputViewModel DigitalOutputViewModel
        {
            get
            {
                return _digitalOutputViewModel;
            }
            // Setting this property also makes DigOutImpactSource point to the same object, so the
            // two stay in step. Assign through the property, not through _digitalOutputViewModel.
            protected set
            {
                _digitalOutputViewModel = value;
                this.DigOutImpactSource = value;
            }
        }

        public override IDigitalOutputImpactingSourcesSource DigOutImpactSource { get; protected set; }

        /// <summary>
        /// Passes channel 1 to the base and does not itself call InitSubviewmodels.
        /// </summary>
        public EccentricitySingleChannelPart()
            : base(1)
        { }

        public EccentricitySingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
            : base( channelNo, _feederDI, _basicFeeder)
        {
            // A failure to resolve the component database is only logged. _componentDatabase then
            // stays null, and InitSubviewmodels skips choosing the default sensor, converter and
            // Ex protection.
            try
            {
                this._componentDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.ComponentsDatabase.IDatabase>();
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Unable to get component database", ex);
                }
            }

            // InitSubviewmodels runs before InitBlockAddress, and SetDefaultLimits runs only after
            // the digital output exists.
            this.InitSubviewmodels();
            this.InitBlockAddress();

            // Without a _feederDI, InitSubviewmodels creates no digital output, so there are no
            // limits to set.
            this._digitalOutputViewModel?.SetDefaultLimits();
        }

        /// <summary>
        /// Builds one OutputSettings with every digital output kind switched on. The measurement is
        /// passed both as the main measurement and as the only entry of the IMeasurement array.
        /// </summary>
        protected override DigitalOutputViewModel CreateMeasurementDigitalOutput(EccentricityMeasurementViewModel measurement, SensorInputViewModel sensorInput, IBasicOperationModeSettings basicFeeder)
        {
            OutputSettings damageOutput = new OutputSettings
            {
                EnableBandLimitsDigitalOutput = true,
                EnableEnergyInBandLimitsDigitalOutput = true,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = true,
                EnablePeakVueDigitalOutput = true,
                ShowMultipleThresholds = true,
                EnableNotFirstOrderDigitalOutput = true,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = true,
            };

            OutputSettings[] outputSettings = { damageOutput };

            return new DigitalOutputViewModel(this.ChannelNo, outputSettings, measurement, sensorInput, this._feederDI, basicFeeder, new IMeasurement[] { measurement });
        }

        /// <summary>
        /// Reads SensorInput and Linearization, so both must already be set. InitSubviewmodels
        /// calls this only after creating them.
        /// </summary>
        protected virtual EccentricityMeasurementViewModel GetMeasurementViewModel()
        {
            return new EccentricityMeasurementViewModel(this, SensorInput, this.ChannelNo, Linearization);
        }

        protected virtual SensorInputViewModel GetSensorInputViewModel()
        {
            var bypassAffectsCokViewModel = new BypassAffectsCokViewModel(this.ChannelNo, false);
            // Casts the channel number to ChannelEnum. The sensor filter accepts only
            // AbstractEddyCurrentSensor instances.
            return new SensorInputStaticViewModel(this.ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)this.ChannelNo, bypassAffectsCokViewModel, x => x is AbstractEddyCurrentSensor);
        }

        protected override void InitSubviewmodels()
        {
            // Every sub view model is created inside this check. With a null _feederDI they all
            // stay null, yet CreateConfigGroups, ReadFromContainer, WriteToContainer and the
            // Profile and EditorDeviceContext setters dereference them.
            if (this._feederDI != null)
            {
                SensorInput = GetSensorInputViewModel();

                if (this._componentDatabase != null)
                {
                    SensorInput.SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                    SensorInput.SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter;
                    SensorInput.SelectedExProtection = this._componentDatabase.DefaultComponent.DefaultExProtection;

                    // Runs after the three defaults are assigned, so those selections are what
                    // SetOriginals records.
                    SensorInput.SetOriginals();
                }

                // Must be created before GetMeasurementViewModel, which passes Linearization into
                // the measurement.
                this.Linearization = new LinearizationViewModel(this.ChannelNo, (ChannelEnum)this.ChannelNo, SensorInput);

                MeasurementViewModel = GetMeasurementViewModel();
                this._analogOutputViewModel = new AnalogOutputViewModel(this.ChannelNo, new[] { MeasurementViewModel });
                // A fixed range of -1000.0 to 1000.0 is stored, but UseFixRangeLimits is false.
                this._analogOutputViewModel.UseFixRangeLimits = false;
                this._analogOutputViewModel.FixMinimum = -1000.0;
                this._analogOutputViewModel.FixMaximum = 1000.0;

                // Assigned through the property so that DigOutImpactSource is updated as well.
                this.DigitalOutputViewModel = CreateMeasurementDigitalOutput(MeasurementViewModel, SensorInput, this._basicFeeder);

                // Hides the multiplier on every multi-threshold subpart. This matches
                // ShowLimitLevelMultiplier returning false.
                foreach (var viewmodel in _digitalOutputViewModel.DigitalOutputSubparts.OfType<MultiThresholdDigitalOutputSubpartViewModel>())
                {
                    viewmodel.ShowMultiplierValue = false;
                }

                // All five sub view models share one handler, which reacts only to "HasChanges"
                // notifications.
                _analogOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
                SensorInput.PropertyChanged += HasChanges_PropertyChanged;
                MeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
                _digitalOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
                Linearization.PropertyChanged += HasChanges_PropertyChanged;
            }
        }

        protected void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // Recomputed from the analog output, sensor input, measurement and digital output
                // flags. Any other property name leaves HasChanges untouched.
                this.HasChanges = this._analogOutputViewModel.HasChanges ||
                                  this.SensorInput.HasChanges ||
                                  this.MeasurementViewModel.HasChanges ||
                                  this.DigitalOutputViewModel.HasChanges;
            }
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override SensorInputViewModel SensorInput { get; protected set; }
        public EccentricityMeasurementViewModel MeasurementViewModel { get; private set; }


        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // Groups are returned in this order: sensor, linearization, measurement, analog
            // output, digital output. The linearization groups appear only when developer mode is
            // active.
            var configGroups = new List<ProfileConfigGroup>();
            configGroups.AddRange(SensorInput.ConfigGroups);
            if (ProfileHelper.DeveloperModeActive())
            {
                configGroups.AddRange(this.Linearization.ConfigGroups);
            }
            configGroups.AddRange(MeasurementViewModel.ConfigGroups);
            configGroups.AddRange(_analogOutputViewModel.ConfigGroups);
            configGroups.AddRange(_digitalOutputViewModel.ConfigGroups);
            return configGroups;
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            // The basis info is checked first, so a wrong name or version throws before any sub
            // view model reads from the container.
            this.ReadBasisInfoFromContainer(configContainer);
            SensorInput.ReadFromContainer(configContainer);

            MeasurementViewModel.ReadFromContainer(configContainer);
            // The linearization table comes from the container through the measurement, after the
            // measurement has read its own data.
            var linTable = MeasurementViewModel.GetLinTable(configContainer);
            this.Linearization.ReadFromLintable(linTable);

            _digitalOutputViewModel.ReadFromContainer(configContainer);

            this._analogOutputViewModel.ReadFromContainer(configContainer);
        }

        protected virtual void ReadBasisInfoFromContainer(AtgContainer configContainer)
        {
            BasisInfo _ba_BasisInfo = configContainer.GetBlock<BasisInfo>(this._ba_BasisInfo);

            string ProfilePartnamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(this.ChannelNo);
            string ProfilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(this.ChannelNo);

            // A missing name path throws ProfileLoadException. A name other than PROFILE_PART_NAME
            // or the literal "EccentricitySingleChannelPart" throws ProfileConstandException. For
            // example, "DixonEccentricity" passes.
            if (_ba_BasisInfo.PathExist(ProfilePartnamePath))
            {
                if (_ba_BasisInfo.GetValue<string>(ProfilePartnamePath) != this.ProfilePartName && _ba_BasisInfo.GetValue<string>(ProfilePartnamePath) != "EccentricitySingleChannelPart")
                {
                    throw new ProfileConstandException("ProfileName");
                }
            }
            else
            {
                throw new ProfileLoadException("Profile name missing: " + PROFILE_PART_NAME);
            }

            // Presence and value are both taken from the channel-specific version path.
            if (_ba_BasisInfo.PathExist(ProfilePartVersionPath))
            {
                // Only "0.0" and "0.1" pass the exact string comparison. Any other value, such as
                // "0.2", throws ProfileConstandException.
                if (!IsValidProfileVersion(_ba_BasisInfo.GetValue<string>(ProfilePartVersionPath)))
                {
                    throw new ProfileConstandException("ProfileVersion");
                }
            }
            else
            {
                // The message always quotes the PROFILE_PART_VERSION constant, not a value read
                // from the container.
                throw new ProfileLoadException("Profile version missing: " + PROFILE_PART_VERSION);
            }
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            BasisInfo _ba_BasisInfo = configContainer.GetBlock<BasisInfo>(this._ba_BasisInfo);
            // Writes the current name and version 0.1 to the same channel paths that
            // ReadBasisInfoFromContainer checks.
            _ba_BasisInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartNamePath(this.ChannelNo), this.ProfilePartName);
            _ba_BasisInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(this.ChannelNo), this.ProfilePartVersion);

            var changeBSON = ProfileHelper.GetStatusMetaData(configContainer);
            // Channel 1 sets ProfileId1 and channel 2 sets ProfileId2, each to 0x03. Any other
            // channel number leaves the metadata as it is, but it is still written back.
            if (this.ChannelNo == 0x01)
                changeBSON.SetElement("Data.General.ProfileId1.C", (ushort)0x03);
            else if (this.ChannelNo == 0x02)
                changeBSON.SetElement("Data.General.ProfileId2.C", (ushort)0x03);
            ProfileHelper.SetStatusMetaData(configContainer, changeBSON);

            SensorInput.WriteToContainer(configContainer);

            // Linearization writes into the table taken from the container before the measurement
            // writes its own data.
            var linTable = MeasurementViewModel.GetLinTable(configContainer);
            this.Linearization.WriteToLintable(linTable);

            // The simulation's selected sources become exactly the analog output's selected
            // source. The explicit cast throws InvalidCastException if that source is not an
            // AbstractScalarSource.
            MeasurementViewModel.SimManager.SetSelectedSources(new List<AbstractScalarSource>(){(AbstractScalarSource)_analogOutputViewModel.SelectedSource});
            MeasurementViewModel.WriteToContainer(configContainer);

            _digitalOutputViewModel.WriteToContainer(configContainer);

            this._analogOutputViewModel.WriteToContainer(configContainer);
        }

        public override string MeasurementKey
        {
            get { return "lblEccentricity"; }
        }

        public override IConfigurableDevice EditorDeviceContext
        {
            get { return base.EditorDeviceContext; }
            set
            {
                // Linearization and the measurement receive the new context before the base setter
                // stores it.
                this.Linearization.EditorDeviceContext = value;
                MeasurementViewModel.EditorDeviceContext = value;
                base.EditorDeviceContext = value;
            }
        }

        protected override CommonUIInterface.Wizard.IWizardSubPage CreateSetupSubPage()
        {
            return new EccentricitySingleChannelSetupViewModel(this);
        }

        protected override String ProfilePartName
        {
            get
            {
                return PROFILE_PART_NAME;
            }
        }

        protected override String ProfilePartVersion
        {
            get
            {
                return PROFILE_PART_VERSION_0_1;
            }
        }

        /// <summary>
        /// Uses a case-sensitive equality test, so null or any string other than "0.0" or "0.1"
        /// returns false.
        /// </summary>
        public static Boolean IsValidProfileVersion(String version)
        {
            if (version == PROFILE_PART_VERSION || version == PROFILE_PART_VERSION_0_1)
                return true;

            return false;
        }

        public override Boolean ShowLimitLevelMultiplier
        {
            get { return false; }
        }

        private AbstractConfigProfile _profile;
        public override AbstractConfigProfile Profile
        {
            get { return this._profile; }
            // Passes the profile on to the sensor input, measurement, digital output and analog
            // output view models. Linearization does not receive it.
            set
            {
                this._profile = value;
                SensorInput.Profile = value;
                MeasurementViewModel.Profile = value;
                _digitalOutputViewModel.Profile = value;
                _analogOutputViewModel.Profile = value;
            }
        }
    }
}
