using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using GenericUIModule.Views.Widgets;

namespace GenericUIModule.Views.Helper;

/// <summary>
/// Widget state for one notification node: active only while any of its eight State slots is true.
/// </summary>
public class NotificationState : AbstractWidgetState
{
    private readonly TextStatusValueElement level;
    private readonly Device.StateEnum defaultTargetState;

    private readonly List<BoolStatusValueElement> watchList = new();

    /// <summary>
    /// defaultTargetState is used when State.Level is missing or holds an unknown text.
    /// </summary>
    public NotificationState(StatusNodeElement node, Device.StateEnum defaultTargetState)
    {
        this.defaultTargetState = defaultTargetState;
        var boolStatusValueElement1 = node["State.1.State"] as BoolStatusValueElement;
        var boolStatusValueElement2 = node["State.2.State"] as BoolStatusValueElement;
        var boolStatusValueElement3 = node["State.3.State"] as BoolStatusValueElement;
        var boolStatusValueElement4 = node["State.4.State"] as BoolStatusValueElement;
        var boolStatusValueElement5 = node["State.5.State"] as BoolStatusValueElement;
        var boolStatusValueElement6 = node["State.6.State"] as BoolStatusValueElement;
        var boolStatusValueElement7 = node["State.7.State"] as BoolStatusValueElement;
        var boolStatusValueElement8 = node["State.8.State"] as BoolStatusValueElement;
        level = node["State.Level"] as TextStatusValueElement;

        if (boolStatusValueElement1 != null)
        {
            watchList.Add(boolStatusValueElement1);
            PropertyChangedEventManager.AddHandler(boolStatusValueElement1, Node_PropertyChanged, "Value");
        }

        if (boolStatusValueElement2 != null)
        {
            watchList.Add(boolStatusValueElement2);
            PropertyChangedEventManager.AddHandler(boolStatusValueElement2, Node_PropertyChanged, "Value");
        }

        if (boolStatusValueElement3 != null)
        {
            watchList.Add(boolStatusValueElement3);
            PropertyChangedEventManager.AddHandler(boolStatusValueElement3, Node_PropertyChanged, "Value");
        }

        if (boolStatusValueElement4 != null)
        {
            watchList.Add(boolStatusValueElement4);
            PropertyChangedEventManager.AddHandler(boolStatusValueElement4, Node_PropertyChanged, "Value");
        }

        if (boolStatusValueElement5 != null)
        {
            watchList.Add(boolStatusValueElement5);
            PropertyChangedEventManager.AddHandler(boolStatusValueElement5, Node_PropertyChanged, "Value");
        }

        if (boolStatusValueElement6 != null)
        {
            watchList.Add(boolStatusValueElement6);
            PropertyChangedEventManager.AddHandler(boolStatusValueElement6, Node_PropertyChanged, "Value");
        }

        if (boolStatusValueElement7 != null)
        {
            watchList.Add(boolStatusValueElement7);
            PropertyChangedEventManager.AddHandler(boolStatusValueElement7, Node_PropertyChanged, "Value");
        }

        if (boolStatusValueElement8 != null)
        {
            watchList.Add(boolStatusValueElement8);
            PropertyChangedEventManager.AddHandler(boolStatusValueElement8, Node_PropertyChanged, "Value");
        }

        // Sets the initial State from the current values.
        Node_PropertyChanged(null, null);
    }

    private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        var tmpState = defaultTargetState;

        // Maps the level text to a state. Note that "Alert" becomes Warning and "Warning" becomes
        // Info.
        if (level != null)
            switch (level.Value)
            {
                case "Alert":
                    tmpState = Device.StateEnum.Warning;
                    break;
                case "ChNotOk":
                    tmpState = Device.StateEnum.ChNotOk;
                    break;
                case "Danger":
                    tmpState = Device.StateEnum.Danger;
                    break;
                case "Error":
                    tmpState = Device.StateEnum.Error;
                    break;
                case "Warning":
                    tmpState = Device.StateEnum.Info;
                    break;
            }

        // With no active slot, or no slots at all, the state is Undefined whatever the level.
        if (watchList.Any(x => x.Value))
            State = tmpState;
        else
            State = Device.StateEnum.Undefined;
    }
}
