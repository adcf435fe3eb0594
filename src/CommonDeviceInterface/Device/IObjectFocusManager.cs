/*
 * Exposes the currently focused object, typed as object, with property change notification.
 */
using System.ComponentModel;

namespace CommonDeviceInterface.Device
{
    public interface IObjectFocusManager : INotifyPropertyChanged
    {
        object FocusedObject { get; }
    }
}
