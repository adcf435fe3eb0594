namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Bently Nevada extension cable.
    /// </summary>
    public class CableBentley : CableComponent
    {
    }
}
