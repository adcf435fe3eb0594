namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// No sensor connected.
    /// </summary>
    public class TemperatureSensorOff : TemperatureSensor
    {
    }
}
