namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Interface to hold information about the fast send using community candidates
    /// </summary>
    public interface ISpeedyDevice
    {
        /// <summary>
        /// Version of the device
        /// </summary>
        ushort ReqConfigVersion { get; }
    }
}
