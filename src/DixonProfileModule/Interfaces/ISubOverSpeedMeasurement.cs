/*
 * Read-only sub and over speed values with change notification.
 */
using System.ComponentModel;

namespace DixonProfileModule.Interfaces
{
    public interface ISubOverSpeedMeasurement : INotifyPropertyChanged
    {
        double SubSpeed { get; }
        double OverSpeed { get; }
    }
}
