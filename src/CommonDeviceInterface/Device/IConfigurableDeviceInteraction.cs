using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Device
{
    public interface IConfigurableDeviceInteraction : IConfigurableDevice
    {
        /// <summary>
        /// Obtains the interaction service instance.
        /// </summary>
        IUserInteraction GetInteraction();
    }
}
