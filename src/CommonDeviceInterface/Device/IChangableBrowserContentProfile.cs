using System.ComponentModel;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Content shown in the browser; PropertyChanged lets views react when the profile's data
    /// changes.
    /// </summary>
    public interface IChangableBrowserContentProfile : INotifyPropertyChanged
    {
        void UnregisterBrowserEvents();
        void ShowInBrowser();

        // true only if UI changes cause changes in logic data
        // false if UI interactions do not cause immediate changes in device hardware
        bool HasLogicRelevantChanges { get; }
    }
}
