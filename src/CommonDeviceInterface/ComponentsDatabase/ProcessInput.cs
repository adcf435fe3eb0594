namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Process input (voltage or current) of a temperature/process card input.
    /// </summary>
    public class ProcessInput : TemperatureSensor
    {
    }
}
