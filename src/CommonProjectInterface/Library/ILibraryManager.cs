using CommonDeviceInterfaces.Device;

namespace CommonProjectInterface.Library
{
    /// <summary>
    /// The device library, kept in the global settings beside the running configs of its devices.
    /// </summary>
    public interface ILibraryManager
    {
        IDeviceContainer LibraryDevices { get; }

        IDeviceConfig GetRunningConfig(IDeviceKey key);

        void SetRunningConfig(IDeviceKey key, IDeviceConfig config);
    }
}
