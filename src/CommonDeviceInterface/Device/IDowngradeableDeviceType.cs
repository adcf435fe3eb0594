namespace CommonDeviceInterface.Device
{
    public interface IDowngradeableDeviceType
    {
        /// <summary>
        /// Gets the type of the base device.
        /// </summary>
        BaseDeviceTypeEnum BaseType { get; }
    }
}
