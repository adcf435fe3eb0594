/*
 * Browser with a WPF view element that can be switched to show another changeable browser content
 * profile.
 */
using CommonDeviceInterface.Device;
using System.Windows;


namespace CommonUIInterface.WebBrowser
{
    public interface IOnscreenWebBrowser : IBaseWebBrowser
    {
        void UpdateSelectedProfile(IChangableBrowserContentProfile newProfileToShow);
        FrameworkElement View { get; }

    }
}
