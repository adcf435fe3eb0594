/*
 * Defines the single-channel profile part for relative shaft vibration. Its overrides supply a
 * sensor input with eddy-current defaults, the matching measurement view model and setup page, and
 * the name and version written to the profile. When a configuration is read, the stored part name
 * and version for this channel are compared against these constants unless the profile check
 * reports inactive.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonUIInterface.Wizard;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration
{
    public class RelativeShaftVibrationSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
    {
        /// <summary>
        /// The name must match the stored value exactly, and any of the three versions is accepted
        /// when reading.
        /// </summary>
        public const string PROFILE_PART_NAME = "VelneriaRelativeShaftVibration";
        public const string PROFILE_PART_VERSION = "0.0";
        public const string PROFILE_PART_VERSION_0_1 = "0.1";
        public const string PROFILE_PART_VERSION_0_2 = "0.2";

        public RelativeShaftVibrationSingleChannelPart(byte channelNo,
               AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder) : base(channelNo, _feederDI, _basicFeeder)
        {
            // This runs after the base constructor has finished, so the initialisation sees fully
            // set-up base state.
            InitSubviewmodels(_feederDI, _basicFeeder);
        }

        protected override SensorInputViewModel CreateSensorInput()
        {
            // The byte is cast straight to ChannelEnum without validation, so channel numbers must
            // line up with the enum's values.
            BypassAffectsCokViewModel bypassAffectsCok = new BypassAffectsCokViewModel(ChannelNo, false);
            // Allows eddy-current sensors or custom voltage-input components.
            SensorInputViewModel si = new SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, bypassAffectsCok, x => x is AbstractEddyCurrentSensor
                                                               || (x.IsCustomComponent && x is VoltageInputComponent));
            // Without a database, no defaults are preselected and no originals are recorded.
            if (_componentDatabase != null)
            {
                si.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                si.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                si.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Records the defaults as the baseline for later change detection.
                si.SetOriginals();
            }
            return si;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            // The measurement view model subscribes to this sensor input's RangesAndCoChanged
            // event, so its gap-voltage flag follows sensor changes made here.
            return new RelativeShaftVibrationMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new RelativeShaftVibrationSingleChannelSetupViewModel(this);
        }

        public override string MeasurementKey => "lblRelativShaftVibration";

        protected override string ProfilePartName => PROFILE_PART_NAME;

        /// <summary>
        /// New parts are written as version 0.2, while 0.0 and 0.1 are still read.
        /// </summary>
        protected override string ProfilePartVersion => PROFILE_PART_VERSION_0_2;

        /// <summary>
        /// Exact string match; null or any other version is rejected.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION || version == PROFILE_PART_VERSION_0_1 || version == PROFILE_PART_VERSION_0_2)
            {
                return true;
            }
            return false;
        }

        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            // The block is fetched before the inactive check, so this read happens even when
            // validation is skipped.
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // Both paths depend on ChannelNo, so each channel's part validates only its own stored
            // entry.
            string profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // When inactive, the stored name and version are not checked.
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // A name mismatch throws before the version is checked.
            if (basisInfo.GetValue<string>(profilePartNamePath) != ProfilePartName)
            {
                // The message here is the literal "ProfileName", while the version failure below
                // passes "ProfilePartVersion" via nameof.
                throw new ProfileConstandException("ProfileName");
            }
            // For example, a stored "0.1" passes and "0.3" throws, as does a missing value read as
            // null.
            if (!IsValidProfileVersion(basisInfo.GetValue<string>(profilePartVersionPath)))
            {
                throw new ProfileConstandException(nameof(ProfilePartVersion));
            }
        }
    }
}
