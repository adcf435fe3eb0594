namespace CommonDeviceInterface.DeviceFunctions
{
    /// <summary>
    /// Marks an object that offers device functions (connect, delete, change view ...).
    /// </summary>
    public interface IDeviceFunctions
    {
    }
}
