namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Kistler charge sensor, run with a Kistler charge amplifier.
    /// </summary>
    public class KistlerVoltageInputComponent : AbstractVoltageInputComponent
    {
    }
}
