/*
 * Relative shaft vibration S-Max low-frequency profile. It fixes the profile name and version,
 * accepts only the exact version string, and builds two sensor input channels. Channel 1 is an
 * independent Dixon5SensorInputViewModel. Channel 2 is a second-sensor view model that copies
 * channel 1's settings as channel 1 raises changes. Each channel filters for eddy current sensors
 * or custom voltage-input components, takes the component database defaults, and then calls
 * SetOriginals.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon;

namespace JalteRo.Profile.SMax.RelativeShaftVibrationLF
{
    [I18N(nameof(JalteRo))]
    public class Dixon5MonitorSMaxRsvLfProfile : Dixon4MonitorSMaxRsvLfProfile
    {
        public const string PROFILE_NAME = "Velneria5RelativeShaftVibrationSmaxLf";
        public const string PROFILE_VERSION = "0.0";

        public override string ProfileName => PROFILE_NAME;

        public override string ProfileVersion => PROFILE_VERSION;

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// Ordinal, case-sensitive equality with PROFILE_VERSION. Any other string, and null, gives
        /// false.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if (version == PROFILE_VERSION)
                return true;

            return false;
        }

        /// <summary>
        /// Channel 1 uses the combined channel, its own bypass view model numbered 1, and no lower
        /// or upper sensor limit callbacks.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput1()
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(1, true);
            // Example of the filter: a custom VoltageInputComponent passes, a non-custom one is
            // rejected unless it is also an AbstractEddyCurrentSensor, and every
            // AbstractEddyCurrentSensor passes.
            Dixon5SensorInputViewModel si = new Dixon5SensorInputViewModel(1, ChannelEnum.ChannelComb, bypassAffectsCokViewModel, 
                                                                           x => x is AbstractEddyCurrentSensor || 
                                                                                (x.IsCustomComponent && x is VoltageInputComponent), null, null)
            {
                SelectedSensor       = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                SelectedConverter    = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };

            // Runs after the initializer, so the defaults assigned above are what it sees.
            si.SetOriginals();

            return si;
        }

        /// <summary>
        /// Channel 2 mirrors the given first channel; firstChannel must be a
        /// Dixon5SensorInputViewModel or the constructor throws.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
        {
            // The bypass view model is numbered 2 to match this channel's number.
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(2, true);
            // The constructor subscribes to channel 1 before the initializer runs. The defaults
            // assigned here are therefore overwritten only when channel 1 later raises a change
            // for those properties.
            Dixon5SensorInputSecondSensorViewModel si = new Dixon5SensorInputSecondSensorViewModel(2, ChannelEnum.ChannelComb, bypassAffectsCokViewModel,
                                                                                                   x => x is AbstractEddyCurrentSensor || 
                                                                                                        (x.IsCustomComponent && x is VoltageInputComponent), firstChannel,
                                                                                                   null, null)
            {
                SelectedSensor       = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                SelectedConverter    = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };

            // Runs once the defaults are in place, as for channel 1.
            si.SetOriginals();

            return si;
        }
    }
}
