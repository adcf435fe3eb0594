using CommonDeviceInterface.ComponentsDatabase;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Chameleon eddy-current sensor, 8 mm (also the 16 and 32 mm heads).
    /// </summary>
    public class ChameleonSensor8mm : EZ1000Sensor
    {
        public ChameleonSensor8mm()
        {
        }

        public ChameleonSensor8mm(string variant, ushort[] validCfgVersion) : base(variant, validCfgVersion)
        {
        }
    }
}
