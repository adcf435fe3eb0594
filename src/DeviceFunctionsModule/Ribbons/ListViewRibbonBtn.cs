/*
 * Radio-style ribbon button that keeps its checked state equal to "the focused device's ViewStyle
 * is ListView". Checking it switches a DeviceView device to ListView. Unchecking it while ListView
 * is active is reverted at once, so the button only becomes unchecked when ViewStyle itself
 * changes.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Media;
using CommonDeviceInterface.DeviceFunctions;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;

namespace DeviceFunctionsModule.Ribbons
{
    /// <summary>
    /// Shows the devices in list view
    /// </summary>
    [RibbonExport(typeof(RibbonItem), "RibbonViewGroup", 10)]
    public class ListViewRibbonBtn : AbstractMainRegionFunctionRadioRibbonBtn<IViewChangeable>
    {
        public ListViewRibbonBtn() : base("lblList", "DeviceFunctionsModule")
        {
            LargeImage = grd["ico_list_view"] as System.Windows.Media.ImageSource;
        }

        protected override void OnDeviceChanged(IViewChangeable func)
        {
            IsChecked = func.ViewStyle == ListViewEnum.ListView;
            base.OnDeviceChanged(func);
        }

        protected override void CurrentDevPropChg(PropertyChangedEventArgs e)
        {
            // Reacts to ViewStyle changes made elsewhere, so the checked state follows the device.
            if (e.PropertyName == "ViewStyle")
            {
                IsChecked = CurrentDev.ViewStyle == ListViewEnum.ListView;
            }
        }

        protected override void OnIsCheckedChanged()
        {
            base.OnIsCheckedChanged();
            if (CurrentDev != null)
            {
                // Undoes a manual uncheck: the device is still in list view, so the button must
                // stay checked.
                if (IsChecked == false && CurrentDev.ViewStyle == ListViewEnum.ListView)
                {
                    IsChecked = true;
                }
                else if (IsChecked && CurrentDev.ViewStyle == ListViewEnum.DeviceView)
                {
                    // Checking while in device view switches the device. That change raises
                    // ViewStyle again, and CurrentDevPropChg then sets IsChecked to the value it
                    // already has.
                    CurrentDev.ViewStyle = ListViewEnum.ListView;
                }
            }
        }
    }
}
