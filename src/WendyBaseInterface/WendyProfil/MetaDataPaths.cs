/*
 * Holds dotted key paths under Profile for reading a profile's name, version and configuration
 * version.
 */
using System;

namespace WendyBaseInterface.WendyProfil
{
    public class MetaDataPaths
    {
        public const string ProfileNamePath = "Profile.Name";
        public const string ProfileVersionPath = "Profile.Version";
        public const string MachineStudioVersionPath = "Profile.ConfigurationVersion";
    }
}
