using CommonAdministrativeInterface.Profile.Helper;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.CommandHelper;
using CommonUIInterface.Ribbon;
using CommonUIInterface.WebBrowser;
using DeviceUtilityConfigureModule.Ribbon;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Prism.Events;
using CommonUIInterface.AppHandling;
using CommonUIInterface.DraggableContent;

namespace WebBrowserModule.Ribbon
{
    [RibbonExport(typeof(RibbonItem), "RibbonRelayViewGroup", 50)]
    public class ShowEditorViewRibbonBtn : ConfigEditorProfileDependendToggleRibbonBtn<CefsharpOnscreenBrowser>
    {
        public ShowEditorViewRibbonBtn()
            : base("lblEditorView", x => x.ShowEditorViewCmd, "GalvetoProfileModule")
        {
            IsEnabled = true;
            Order = 20;
            // The button is hidden when the command interface is not implemented rather than shown
            // disabled.
            HideIfInterfaceIsNotImplemented = true;
            LargeImage = grd["ico_list_view"] as ImageSource;

        }
    }
}
