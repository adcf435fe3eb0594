/*
 * Declares the Dixon5 variant of the SMax low-frequency absolute bearing vibration profile. It
 * inherits its behavior from the Dixon4 profile and overrides only its name, its version and the
 * rule for accepting a stored version.
 */
using System;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF;

namespace JalteRo.Profile.SMax.AbsoluteBearingVibrationLF
{
    [I18NAttribute("JalteRo")]
    public class Dixon5MonitorSMaxAbvLfProfile:Dixon4MonitorSMaxAbvLfProfile
    {
        public const string PROFILE_NAME = "Dixon5AbsoluteBearingVibrationSmaxLf";
        public const string PROFILE_VERSION = "0.0";

        public override string ProfileName
        {
            get { return Dixon5MonitorSMaxAbvLfProfile.PROFILE_NAME; }
        }

        public override string ProfileVersion
        {
            get { return Dixon5MonitorSMaxAbvLfProfile.PROFILE_VERSION; }
        }

        /// <summary>
        /// Delegates to the static check, so the instance override and callers without a profile
        /// instance apply the same rule.
        /// </summary>
        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        public static bool IsValidProfileVersionStatic(String version)
        {
            // Only an exact match with "0.0" is valid; null or any other string returns false.
            if (version == PROFILE_VERSION)
            {
                return true;
            }
            return false;
        }
        

        
    }
}
