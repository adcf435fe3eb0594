using CommonDeviceInterfaces.Device;
using Prism.Events;

namespace CommonProjectInterface.Project
{
    /// <summary>
    /// Published with the key of the device whose running or named configs in the project changed.
    /// </summary>
    public class DeviceConfigListChangedEvent : PubSubEvent<IDeviceKey>
    {
    }
}
