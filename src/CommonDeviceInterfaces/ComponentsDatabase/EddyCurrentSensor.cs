using CommonDeviceInterface.ComponentsDatabase;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Eddy-current sensor of the PR 64xx kind, run with a CON converter.
    /// </summary>
    public class EddyCurrentSensor : AbstractEZEddyCurrentSensor
    {
        public EddyCurrentSensor()
        {
        }

        public EddyCurrentSensor(string variant, ushort[] validCfgVersion) : base(variant, validCfgVersion)
        {
        }
    }
}
