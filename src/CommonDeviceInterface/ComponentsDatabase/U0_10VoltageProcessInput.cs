namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Process input 0 - 10 V.
    /// </summary>
    public class U0_10VoltageProcessInput : ProcessInput
    {
    }
}
