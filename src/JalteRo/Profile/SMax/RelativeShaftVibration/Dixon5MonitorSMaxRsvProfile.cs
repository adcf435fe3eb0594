/*
 * Defines the relative shaft vibration S-Max profile: its fixed name and version, an exact-match
 * version check, and its two sensor input channels. Channel 1 is a Dixon5SensorInputViewModel.
 * Channel 2 is built from channel 1 and copies its settings whenever channel 1 raises a change.
 * Both channels accept eddy current sensors or custom voltage-input components, start with the
 * component database defaults, and call SetOriginals once those defaults are in place.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon;

namespace JalteRo.Profile.SMax.RelativeShaftVibration
{
    [I18N(nameof(JalteRo))]
    public class Dixon5MonitorSMaxRsvProfile : Dixon4MonitorSMaxRsvProfile
    {
        public const string PROFILE_NAME = "Velneria5RelativeShaftVibrationSmax";
        public const string PROFILE_VERSION = "0.0";

        public override string ProfileName => PROFILE_NAME;

        public override string ProfileVersion => PROFILE_VERSION;

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// Exact, case-sensitive string comparison. A null version returns false.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if (version == PROFILE_VERSION)
                return true;

            return false;
        }

        /// <summary>
        /// Builds channel 1 on the combined channel with bypass view model number 1. It passes null
        /// for both sensor limit checks.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput1()
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(1, true);
            // The filter admits any AbstractEddyCurrentSensor and a VoltageInputComponent only
            // when it is a custom component. A non-custom voltage input that is not an eddy
            // current sensor is rejected.
            Dixon5SensorInputViewModel si = new Dixon5SensorInputViewModel(1, ChannelEnum.ChannelComb, bypassAffectsCokViewModel, 
                                                                           x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent),
                                                                           null, null)
            {
                SelectedSensor     = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                SelectedConverter  = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };

            // Called after the object initializer has assigned the default sensor, converter and
            // Ex protection, so it sees those defaults rather than unset values.
            si.SetOriginals();

            return si;
        }

        /// <summary>
        /// firstChannel has to be a Dixon5SensorInputViewModel, which CreateSensorInput1 returns.
        /// Any other type makes the second-channel constructor throw.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
        {
            BypassAffectsCokViewModel                 bypassAffectsCokViewModel = new BypassAffectsCokViewModel(2, true);
            // The initializer runs after the constructor has subscribed to channel 1. The defaults
            // set here therefore hold until channel 1 raises a change for SelectedSensor,
            // SelectedConverter or SelectedExProtection.
            Dixon5SensorInputSecondSensorViewModel si = new Dixon5SensorInputSecondSensorViewModel(2, ChannelEnum.ChannelComb, bypassAffectsCokViewModel,
                                                                                                   x => x is AbstractEddyCurrentSensor || 
                                                                                                        (x.IsCustomComponent && x is VoltageInputComponent), firstChannel, null, null)
            {
                SelectedSensor       = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                SelectedConverter    = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };

            // Runs after the defaults are applied, in the same way as for channel 1.
            si.SetOriginals();

            return si;
        }
    }
}
