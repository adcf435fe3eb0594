/*
 * Parses firmware version strings and decides whether a firmware package fits a device's hardware
 * revision. TryParseHardwareRevision reduces a hardware revision to its leading decimal digits,
 * and both the compatibility check and UnifiedInfoBlockVersionData rely on this.
 */
using AtgCommonModule.Helper;
using CommonDeviceInterface.BootLoader;
using log4net;
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace AtgCommonModule.FirmwarePackage
{
    public static class VersionHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static AbstractVersion ParseVersion(string version)
        {
            if (SystemVersion.TryParse(version, out SystemVersion systemVersion))
            {
                return systemVersion;
            }

            if (SemanticVersion.TryParse(version, out SemanticVersion semanticVersion))
            {
                return semanticVersion;
            }

            return new SystemVersion(0, 0, 0, 0, isBeta: true);
        }

        /// <summary>
        /// to take over the hardware revision can be numbers like "3" or letters followed by numbers like "C7223811"
        /// </summary>
        /// <param name="version"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParseHardwareRevision(string version, out int result)
        {
            result = 0;
            // Only the leading digits count: "3" gives 3 and "12B" gives 12, while "C7223811"
            // fails with result 0. A digit run too long for int also fails, and a null string
            // makes Regex.Match throw.
            var match = Regex.Match(version, @"^\d+");
            return match.Success && int.TryParse(match.Value, out result);
        }

        /// <summary>
        /// Determines whether a FWP is compatible with a given device by its contentDescription
        /// </summary>
        /// <param name="contentDescription"></param>
        /// <param name="deviceHwRevisionStr"></param>
        /// <returns></returns>
        public static bool IsFwpCompatibleToDevice(IContentDescription contentDescription, string deviceHwRevisionStr)
        {
            if ((contentDescription == null) ||(contentDescription.TargetDevice == null))
            {
                Log.Error("Content description or target device inside contentDescription was null");
                return false;
            }

            if (!TryParseHardwareRevision(deviceHwRevisionStr, out int deviceHwRevision))
            {
                Log.Error("deviceHwRevisionStr inside contentDescription was not in correct format");
                return false;
            }

            // When either bound is missing, the legacy table applies, which gives only an upper
            // limit for each target device. For A6500-RC a revision of 9 passes and 10 fails, and
            // an unknown target always fails.
            if (contentDescription.MaxHwRevision == null || contentDescription.MinHwRevision == null)
            {
                switch (contentDescription.TargetDevice) // legacy way
                {
                    case "A6500-UM":
                    case "A6500-TP":

                        if (deviceHwRevision > 11)
                            return false;

                        break;

                    case "A6500-RC":
                        if (deviceHwRevision > 9)
                            return false;

                        break;

                    case "A6500-CC":
                        if (deviceHwRevision > 8)
                            return false;

                        break;

                    case "A6500-CP":
                        if (deviceHwRevision > 1)
                            return false;

                        break;

                    default:

                        Log.Error("Unknown TargetDevice");
                        return false;
                }

                return true;
            }

            try
            {
                // Both bounds are inclusive: with HwMin 3 and HwMax 7, a device revision of "5A"
                // parses to 5 and passes. A non-numeric bound throws in int.Parse and is logged
                // and treated as incompatible.
                int min = int.Parse(contentDescription.MinHwRevision);
                int max = int.Parse(contentDescription.MaxHwRevision);
                return min <= deviceHwRevision && deviceHwRevision <= max;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
                return false;
            }
        }
    }
}
