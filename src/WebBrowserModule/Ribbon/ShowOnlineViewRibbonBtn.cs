/*
 * Adds the online view toggle button, built like the editor view button but bound to
 * ShowOnlineViewCmd and exported at order 51 so it follows that button.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;

using CommonUIInterface.Ribbon;

using CommonUIInterface.WebBrowser;
using DeviceUtilityConfigureModule.Ribbon;

namespace WebBrowserModule.Ribbon
{
    [RibbonExport(typeof(RibbonItem), "RibbonRelayViewGroup", 51)]
    public class ShowOnlineViewRibbonBtn : ConfigEditorProfileDependendToggleRibbonBtn<CefsharpOnscreenBrowser>
    {
        public ShowOnlineViewRibbonBtn()
            : base("lblOnlineView", x => x.ShowOnlineViewCmd, "WendyProfileModule")
        {
            IsEnabled = true;
            Order = 21;
            // Once hidden, this button counts toward collapsing SwitchViewRibbonGroup, which
            // collapses when every item is hidden.
            HideIfInterfaceIsNotImplemented = true;
            LargeImage = grd["ico_device_view"] as ImageSource;
        }
    }
}
