/*
 * Bently eddy-current sensor type that adds nothing to EZ1000Sensor; the second constructor hands
 * the variant and accepted config versions to it.
 */
using CommonDeviceInterface.ComponentsDatabase;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Bently eddy-current sensor.
    /// </summary>
    public class BentlyEddyCurrentSensor : EZ1000Sensor
    {
        public BentlyEddyCurrentSensor()
        {
        }

        public BentlyEddyCurrentSensor(string variant, ushort[] validCfgVersion) : base(variant, validCfgVersion)
        {
        }
    }
}
