/*
 * Operating-mode settings with change notification: availability can be set, while the enabled
 * state, mode count and four mode names are read-only.
 */
using System.ComponentModel;

namespace DixonProfileModule.Interfaces
{
    public interface IBasicOperationModeSettings : INotifyPropertyChanged
    {
        bool OperatingModeAvailable { get; set; }

        bool OperatingModeEnabled { get; }

        uint OperatingModesCount { get; }

        string OperationModeName_1 { get; }
        string OperationModeName_2 { get; }
        string OperationModeName_3 { get; }
        string OperationModeName_4 { get; }
    }
}
