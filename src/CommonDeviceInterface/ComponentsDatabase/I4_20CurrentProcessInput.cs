namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Process input 4 - 20 mA.
    /// </summary>
    public class I4_20CurrentProcessInput : ProcessInput
    {
    }
}
