namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Process input 0 - 20 mA.
    /// </summary>
    public class I0_20CurrentProcessInput : ProcessInput
    {
    }
}
