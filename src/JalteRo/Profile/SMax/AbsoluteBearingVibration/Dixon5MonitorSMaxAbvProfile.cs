/*
 * Gives the absolute bearing vibration S-Max profile a fixed name and version. The version check
 * accepts only a string equal to PROFILE_VERSION. The instance override delegates to the static
 * method, so a factory can test a stored version without building a profile.
 */
using CommonDAVFramework.Attributes;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibration;

namespace JalteRo.Profile.SMax.AbsoluteBearingVibration
{
    [I18N(nameof(JalteRo))]
    public class Dixon5MonitorSMaxAbvProfile : Dixon4MonitorSMaxAbvProfile
    {
        public const string PROFILE_NAME = "Velneria5AbsoluteBearingVibrationSmax";
        public const string PROFILE_VERSION = "0.0";

        public override string ProfileName => PROFILE_NAME;

        public override string ProfileVersion => PROFILE_VERSION;

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// Uses string ==, which is an ordinal, case-sensitive comparison. A null version returns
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
