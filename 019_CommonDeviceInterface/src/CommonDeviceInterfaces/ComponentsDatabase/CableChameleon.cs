namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Chameleon extension cable.
    /// </summary>
    public class CableChameleon : CableComponent
    {
    }
}
