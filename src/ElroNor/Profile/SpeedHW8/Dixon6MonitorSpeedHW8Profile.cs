/*
 * Binds the non-redundant HW8 speed monitor profile to the Dixon6 view models. The base profile
 * calls the overridden hooks to create sensor inputs, the two measurements and the digital-input
 * view model. The profile also declares its name and versions: it reports version 0.2 and accepts
 * 0.0, 0.1 or 0.2 when a stored configuration is checked.
 */
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Speed;
using System.ComponentModel.Composition;
using ElroNor.Profile.Speed;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.ProfileDixon.SpeedHW8;

namespace ElroNor.Profile.SpeedHW8
{
    public class Dixon6MonitorSpeedHW8Profile : MonitorSpeedHW8Profile
    {
        #region Constants
        /// <summary>
        /// The new keyword hides the base constants. Code that names the base type's constant still
        /// gets the base value, while the ProfileName and ProfileVersion overrides return these.
        /// </summary>
        public new const string PROFILE_NAME = "Dixon6MonitorSpeedHW8Profile";
        public new const string PROFILE_VERSION = "0.0"; //Hw7 hw8 dependent
        public const string PROFILE_VERSION_0_1 = "0.1"; //Hw7 hw8 independent
        public const string PROFILE_VERSION_0_2 = "0.2"; //Added maximum hysteresis
        #endregion COnstants

        protected override SensorInputViewModel CreateSensorInputViewModel(int channelNumber, ChannelEnum measureChannel, System.Func<SensorComponent, bool> sensorFilter, System.Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, System.Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
            // false here, while the redundant profile passes true for the same argument.
            IBypassAffectsCokViewModel bypassAffectsCokVm = new BypassAffectsCokViewModel(channelNumber, false);
            return new Dixon6HW8SensorInputViewModel(channelNumber, measureChannel, bypassAffectsCokVm, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled);
        }

        /// <summary>
        /// Creates measurement view models for each channel
        /// </summary>
        protected override void CreateMeasurement()
        {
            // Measurement1 has to exist before Measurement2, which receives it. The as-cast cannot
            // yield null, because the type derives from SpeedHW8MeasurementViewModel.
            Measurement1 = new Dixon6SpeedHW8MeasurementViewModel(1, this, Input1);
            Measurement2 = new Dixon6SpeedHW8MeasurementViewModel(2, this, Input2, Measurement1 as SpeedHW8MeasurementViewModel);
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            return new Dixon6SpeedDigitalInNonRedundantViewModel();
        }

        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        public override string ProfileVersion
        {
            get
            {
                // Always reports the newest version, even for a profile loaded from a 0.0 or 0.1
                // configuration.
                return PROFILE_VERSION_0_2;
            }
        }

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// Static so that the factory can check a stored version before it builds a profile.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            // Exact string equality: "0.3", "0.2 " or null all return false.
            if (version == PROFILE_VERSION || version == PROFILE_VERSION_0_1 || version == PROFILE_VERSION_0_2)
                return true;
            return false;
        }
    }
}
