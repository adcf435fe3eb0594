namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Thermocouple.
    /// </summary>
    public class ThermocoupleSensor : TemperatureSensor
    {
    }
}
