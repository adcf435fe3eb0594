/*
 * Ties an eddy current sensor to a variant and to the config versions it is valid for.
 */
namespace CommonDeviceInterface.ComponentsDatabase
{
    public interface IEZEddyCurrentSensor
    {
        ushort[] ValidCfgVersion { get; set; }
        string Variant { get; set; }
        bool ValidForCfgVersion(ushort cfgVersion);
        bool ValidForCfgVersion(ushort[] cfgVersions);
    }
}
