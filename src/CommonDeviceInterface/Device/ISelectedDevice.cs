/*
 * Exposes the selected object, typed as object, with property change notification.
 */
using System.ComponentModel;

namespace CommonDeviceInterface.Device
{
    public interface ISelectedDevice : INotifyPropertyChanged
    {
        object SelectedObject { get; }
    }
}
