namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Eddy-current sensor run with the EZ 1000 converter.
    /// </summary>
    public class EZ1000Sensor : AbstractEZEddyCurrentSensor
    {
        public EZ1000Sensor()
        {
        }

        public EZ1000Sensor(string variant, ushort[] validCfgVersion) : base(variant, validCfgVersion)
        {
        }
    }
}
