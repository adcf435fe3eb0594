/*
 * Device function with commands to show a list view or a device view, plus the current view style.
 */
using System.Windows.Input;

using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.DeviceFunctions
{
    public interface IViewChangeable : IDeviceFunctions
    {
        ICommand ShowListCmd { get; }
        ICommand ShowDeviceCmd { get; }

        ListViewEnum ViewStyle { get; set; }
    }
}
