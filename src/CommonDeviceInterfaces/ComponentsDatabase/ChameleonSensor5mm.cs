/*
 * Chameleon 5 mm sensor type with no members of its own; the second constructor hands the variant
 * and accepted config versions to EZ1000Sensor.
 */
using CommonDeviceInterface.ComponentsDatabase;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Chameleon eddy-current sensor, 5 mm.
    /// </summary>
    public class ChameleonSensor5mm : EZ1000Sensor
    {
        public ChameleonSensor5mm()
        {
        }

        public ChameleonSensor5mm(string variant, ushort[] validCfgVersion) : base(variant, validCfgVersion)
        {
        }
    }
}
