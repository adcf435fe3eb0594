/*
 * Gives the low-frequency absolute bearing vibration S-Max profile its name and version. The
 * version comes from the shared constant DixonProfile.VERSION_MONITOR_SMAX. Both the instance
 * override and the static check that the factory uses accept only an exact match of that constant.
 */
using CommonDAVFramework.Attributes;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using DixonProfileModule.ProfileDixon;

namespace JalteRo.Profile.SMax.AbsoluteBearingVibrationLF
{
    [I18N(nameof(JalteRo))]
    public class Dixon5MonitorSMaxAbvLfProfile : Dixon4MonitorSMaxAbvLfProfile
    {
        public const string PROFILE_NAME = "Velneria5AbsoluteBearingVibrationSmaxLf";
        /// <summary>
        /// A const taken from a shared constant. If the shared value changes, the stored versions
        /// that this profile and its factory accept change with it.
        /// </summary>
        public const string PROFILE_VERSION = DixonProfile.VERSION_MONITOR_SMAX;

        public override string ProfileName => PROFILE_NAME;

        public override string ProfileVersion => PROFILE_VERSION;

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// Plain string == comparison, which is ordinal and case-sensitive. A null version gives
        /// false.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if (version == PROFILE_VERSION)
                return true;

            return false;
        }
    }
}
