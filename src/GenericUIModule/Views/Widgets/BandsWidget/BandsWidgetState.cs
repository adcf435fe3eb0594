/*
 * Widget state that sums up the alarm flags of eight bands as one device state. The constructor
 * looks up the alert and danger values for bands 1 to 8 under the given node, subscribes weakly to
 * each one found, and computes State once. Later Value changes recompute it.
 */
using System.ComponentModel;
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;

namespace GenericUIModule.Views.Widgets.BandsWidget;

public class BandsWidgetState : AbstractWidgetState
{
    private const int BandCnt = 8;

    private readonly BoolStatusValueElement[] bandAlertNode = new BoolStatusValueElement[BandCnt];
    private readonly BoolStatusValueElement[] bandDangerNode = new BoolStatusValueElement[BandCnt];

    public BandsWidgetState(StatusNodeElement node)
    {
        for (var i = 0; i < BandCnt; i++)
        {
            // Band numbers in the paths start at 1, and any leading dots from the path helper are
            // trimmed before indexing the node. Entries that are missing or not boolean stay null.
            bandAlertNode[i] =
                node[UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE((i + 1).ToString()).TrimStart('.')] as
                BoolStatusValueElement;
            bandDangerNode[i] =
                node[UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE((i + 1).ToString()).TrimStart('.')] as
                BoolStatusValueElement;

            if (bandAlertNode[i] != null)
                PropertyChangedEventManager.AddHandler(bandAlertNode[i], Node_PropertyChanged, "Value");
            if (bandDangerNode[i] != null)
                PropertyChangedEventManager.AddHandler(bandDangerNode[i], Node_PropertyChanged, "Value");
        }

        Node_PropertyChanged(null, null);
    }

    private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // A danger on any band gives Danger, otherwise any alert gives Warning, otherwise any band
        // with at least one node gives Ok, and with no nodes at all State stays Undefined. For
        // example, band 1 alert true and band 2 danger true give Warning, then Danger.
        var tmpState = Device.StateEnum.Undefined;
        for (var i = 0; i < BandCnt; i++)
        {
            // Once Danger is set, the remaining bands cannot change it.
            if (tmpState == Device.StateEnum.Danger) continue;
            if (bandDangerNode[i] != null && bandDangerNode[i].Value)
                tmpState = Device.StateEnum.Danger;
            else if (tmpState != Device.StateEnum.Warning)
            {
                // Only reached while the result is below Warning, so a band without alarms never
                // lowers an earlier Warning to Ok.
                if (bandAlertNode[i] != null && bandAlertNode[i].Value)
                    tmpState = Device.StateEnum.Warning;
                else if (bandAlertNode[i] != null || bandDangerNode[i] != null)
                    tmpState = Device.StateEnum.Ok;
            }
        }

        State = tmpState;
    }
}
