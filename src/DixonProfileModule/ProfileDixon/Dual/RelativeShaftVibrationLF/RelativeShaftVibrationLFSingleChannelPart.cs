/*
 * Channel part for low-frequency relative shaft vibration. It builds a sensor input view model
 * limited to eddy current sensors or custom voltage-input components, preselecting the default
 * sensor, converter and Ex protection when a component database is available. It creates the
 * matching measurement and setup view models. Writes record version 0.2, while metadata reads
 * accept 0.0, 0.1 and 0.2 and throw when the stored name or version does not fit.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF
{
    public class RelativeShaftVibrationLFSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
    {
        public const string PROFILE_PART_NAME = "VelneriaRelativShaftVibrationLF";
        public const string PROFILE_PART_VERSION = "0.0";
        /// <summary>
        /// Accepted on read by IsValidProfileVersion; new writes use 0.2 through
        /// ProfilePartVersion.
        /// </summary>
        public const string PROFILE_PART_VERSION_0_1 = "0.1";
        public const string PROFILE_PART_VERSION_0_2 = "0.2";

        public override string MeasurementKey { get { return "lblRelativShaftVibrationLF"; } }

        public RelativeShaftVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder) : base(channelNo, _feederDI, _basicFeeder)
        {
            InitSubviewmodels(_feederDI, _basicFeeder);
        }

        protected override SensorInputViewModel CreateSensorInput()
        {
            var bypassAffectsCokDataViewModel = new BypassAffectsCokViewModel(ChannelNo, false);
            // The filter admits any eddy current sensor, and a voltage input component only when
            // it is custom; e.g. a non-custom voltage input is rejected.
            var sensorInputViewModel = new SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, bypassAffectsCokDataViewModel, x => (x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent)));
            // Without a component database the view model keeps no preselection.
            if (_componentDatabase != null)
            {
                sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                sensorInputViewModel.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Runs only after all three defaults have been assigned.
                sensorInputViewModel.SetOriginals();
            }
            return sensorInputViewModel;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            return new RelativeShaftVibrationLFMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override CommonUIInterface.Wizard.IWizardSubPage CreateSetupSubPage()
        {
            return new RelativeShaftVibrationLFSingleChannelSetupViewModel(this);
        }

        public static bool IsValidProfileVersion(string version)
        {
            // Null or any other string, e.g. "0.3", gives false.
            if (version == PROFILE_PART_VERSION || version == PROFILE_PART_VERSION_0_1 || version == PROFILE_PART_VERSION_0_2)
            {
                return true;
            }
            return false;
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
                // Always the newest of the three accepted versions.
                return PROFILE_PART_VERSION_0_2;
            }
        }

        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            var basicInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var namePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var versionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            // An inactive profile skips both checks, so mismatched metadata is not reported.
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // Only the exact part name passes; there is no alternative spelling.
            if (basicInfo.GetValue<string>(namePath) != ProfilePartName)
            {
                throw new ProfileConstandException("ProfileName");
            }

            if (!IsValidProfileVersion(basicInfo.GetValue<string>(versionPath)))
            {
                // A version outside 0.0, 0.1 and 0.2, including null, throws with the key
                // ProfilePartVersion.
                throw new ProfileConstandException("ProfilePartVersion");
            }
        }
    }
}
