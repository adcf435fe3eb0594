namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Bently extension cable.
    /// </summary>
    public class CableBentley : CableComponent
    {
    }
}
