/*
 * Defines the low-frequency absolute bearing vibration profile part for one channel. It names and
 * versions the part, checks those values when reading a stored configuration, and creates the
 * channel's sensor input, measurement and setup page. The factory in the same folder uses
 * PROFILE_PART_NAME and IsValidProfileVersion to decide whether a stored channel belongs to this
 * part, so the constants and the version check must stay in step.
 */
namespace DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF
{
	using DravaRia.AtgCommunication;
	using CommonDeviceInterface.Profile;
	using WendyBaseInterface.WendyProfil;
	using WendyBaseInterface.WendyProfile;

	using global::DixonProfileModule.Interfaces;

	using WendyProfileModule;



	public class AbsoluteBearingVibrationLFSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
    {
        public const string PROFILE_PART_NAME = "DixonAbsoluteBearingVibrationLF";
        public const string PROFILE_PART_VERSION = "0.0";
        public const string PROFILE_PART_VERSION_0_1 = "0.1";
        /// <summary>
        /// A new part reports version 0.2, but configurations carrying any of the three versions
        /// are still accepted.
        /// </summary>
        public const string PROFILE_PART_VERSION_0_2 = "0.2";

        #region Initialization


        public AbsoluteBearingVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
            : base(channelNo, _feederDi, _basicFeeder)
        {
            // Runs after the base constructor has finished and receives the same feeders that were
            // passed to it.
            InitSubviewmodels(_feederDi, _basicFeeder);
        }

        protected override string ProfilePartName
        {
            get
            {
                return PROFILE_PART_NAME;
            }
        }

        protected override string ProfilePartVersion
        {
            get
            {
                return PROFILE_PART_VERSION_0_2;
            }
        }

        /// <summary>
        /// Uses an exact, case-sensitive string match against the three known versions, so null or
        /// any other value returns false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION || version == PROFILE_PART_VERSION_0_1 || version == PROFILE_PART_VERSION_0_2)
                return true;
            return false;
        }

        
        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo info = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            string profNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string profVersionSensorPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
             // When checkInactive returns true, both checks are skipped and a mismatched name or
             // version goes unreported.
             if (!ProfileHelper.checkInactive())
             {
                // A configuration written by another part type fails here with a
                // ProfileConstandException that names the field that did not match.
                if (info.GetValue<string>(profNamePath) != ProfilePartName)
                    throw new ProfileConstandException("ProfileName");
                if (!IsValidProfileVersion(info.GetValue<string>(profVersionSensorPath)))
                    throw new ProfileConstandException("ProfilePartVersion");
             }

         
        }
        #endregion Initialization

        protected override SensorInputViewModel CreateSensorInput()
        {
            var extProt = new BypassAffectsCokViewModel(ChannelNo, false);

            // The filter admits the listed piezoelectric, seismic, IVP and electrodynamic sensor
            // types. A voltage-input component that is none of those types passes only when it is
            // a BaseComponent flagged as custom.
            SensorInputViewModel result = new SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, extProt,
                x => x is CommonDeviceInterfaces.ComponentsDatabase.VoltageDrivenPiezoElectricSensor || x is CommonDeviceInterfaces.ComponentsDatabase.PiezoElectricSensor || x is CommonDeviceInterfaces.ComponentsDatabase.SeismicSensor 
                    || x is CommonDeviceInterfaces.ComponentsDatabase.LowFreqSeismicSensor || x is CommonDeviceInterfaces.ComponentsDatabase.IvpSensor || x is CommonDeviceInterfaces.ComponentsDatabase.LowFreqElectrodynamicSensor || (x is CommonDeviceInterfaces.ComponentsDatabase.BaseComponent
                    && ((CommonDeviceInterfaces.ComponentsDatabase.BaseComponent)x).IsCustomComponent
                    && x is CommonDeviceInterface.ComponentsDatabase.VoltageInputComponent)
                );
            // Without a component database, the sensor input keeps whatever selection its
            // constructor gave it. With one, the default piezoelectric sensor and ex-protection
            // are assigned first, and SetOriginals is called only after both are set.
            if (_componentDatabase != null)
            {
                result.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
                result.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                result.SetOriginals();
            }

            return result;
        }
        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            return new AbsoluteBearingVibrationLFMeasurementViewModel(this, sensorInput, ChannelNo);
        }
        protected override CommonUIInterface.Wizard.IWizardSubPage CreateSetupSubPage()
        {
            return new AbsoluteBearingVibrationLFSingleChannelSetupViewModel(this);
        }

        public override string MeasurementKey
        {
            get { return "lblAbsoluteBearingVibrationLF"; }
        }
    }
}
