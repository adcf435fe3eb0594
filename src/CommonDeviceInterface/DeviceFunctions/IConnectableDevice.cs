/*
 * Device function that offers connect and disconnect commands for the UI, plus the connection's
 * name.
 */
using System.Windows.Input;

using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.DeviceFunctions
{
    public interface IConnectableDevice : IDeviceFunctions
    {
        ICommand DisconnectDeviceCmd { get; }
        ICommand ConnectDeviceCmd { get; }

        string ConnectionName { get; }
    }
}
