using System.Windows.Input;

using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.DeviceFunctions
{
    // WARNING:
    // This is not allowed to be in the PC useless namespace.
    // It is needed by the PC and outsourced by CommonDeviceInterfaces.ComponetsDatabase.
    // This has to be devided into specific device interfaces.
    public interface IDeleteItem : IDeviceFunctions
    {
        /// <summary>
        /// Command that deletes the selected item.
        /// </summary>
        ICommand DeleteItemCmd { get; }
    }
}
