namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// PR 64xx extension cable.
    /// </summary>
    public class CablePRxx : CableComponent
    {
    }
}
