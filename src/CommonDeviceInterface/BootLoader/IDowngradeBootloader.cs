namespace CommonDeviceInterface.BootLoader
{
    /// <summary>
    /// A system boot loader that installs an older firmware.
    /// </summary>
    public interface IDowngradeBootloader : ISystemBootLoader
    {
    }
}
