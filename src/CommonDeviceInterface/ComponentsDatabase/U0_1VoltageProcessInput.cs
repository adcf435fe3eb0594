namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Process input 0 - 1 V.
    /// </summary>
    public class U0_1VoltageProcessInput : ProcessInput
    {
    }
}
