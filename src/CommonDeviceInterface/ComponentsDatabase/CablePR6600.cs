namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// PR 6600 extension cable.
    /// </summary>
    public class CablePR6600 : CableComponent
    {
    }
}
