/*
 * Adds a toggle ribbon button that runs the browser control's ShowEditorViewCmd. It is exported
 * under the RibbonRelayViewGroup parent, so SwitchViewRibbonGroup collects it.
 */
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

namespace WebBrowserModule.Ribbon
{
    /// <summary>
    /// Export order 50 sorts this button ahead of the online view button (51) within the group.
    /// </summary>
    [RibbonExport(typeof(RibbonItem), "RibbonRelayViewGroup", 50)]
    public class ShowEditorViewRibbonBtn : ConfigEditorProfileDependendToggleRibbonBtn<CefsharpOnscreenBrowser>
    {
        public ShowEditorViewRibbonBtn()
            : base("lblEditorView", x => x.ShowEditorViewCmd, "WendyProfileModule")
        {
            IsEnabled = true;
            Order = 20;
            // The button is hidden when the command interface is not implemented rather than shown
            // disabled.
            HideIfInterfaceIsNotImplemented = true;
            // The 'as' cast leaves LargeImage null when the looked-up entry is not an ImageSource.
            LargeImage = grd["ico_list_view"] as ImageSource;

        }
    }
}
