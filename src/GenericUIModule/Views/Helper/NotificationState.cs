/*
 * Turns one notification node into a widget State. The constructor looks up eight bool slots at
 * State.1.State to State.8.State and an optional text element at State.Level, then subscribes to
 * the Value changes of each slot it finds. Every such change re-runs Node_PropertyChanged, which
 * maps the level text to a severity and publishes it only while some slot is true. The level
 * element is not subscribed, so a change of its text alone leaves State as it is until a slot
 * Value changes.
 */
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
    /// <summary>
    /// Read once in the constructor; null when State.Level is missing or is not a text element, in
    /// which case defaultTargetState is used on every recompute.
    /// </summary>
    private readonly TextStatusValueElement level;
    private readonly Device.StateEnum defaultTargetState;

    /// <summary>
    /// Holds only the slots found as bool elements, so it has 0 to 8 entries; with 0 entries State
    /// is always Undefined.
    /// </summary>
    private readonly List<BoolStatusValueElement> watchList = new();

    /// <summary>
    /// defaultTargetState is used when State.Level is missing or holds an unknown text.
    /// </summary>
    public NotificationState(StatusNodeElement node, Device.StateEnum defaultTargetState)
    {
        this.defaultTargetState = defaultTargetState;
        // Each lookup gives null when the path is missing or its element is not a
        // BoolStatusValueElement, and that slot is then neither watched nor counted.
        var stateSlot1 = node["State.1.State"] as BoolStatusValueElement;
        var stateSlot2 = node["State.2.State"] as BoolStatusValueElement;
        var stateSlot3 = node["State.3.State"] as BoolStatusValueElement;
        var stateSlot4 = node["State.4.State"] as BoolStatusValueElement;
        var stateSlot5 = node["State.5.State"] as BoolStatusValueElement;
        var stateSlot6 = node["State.6.State"] as BoolStatusValueElement;
        var stateSlot7 = node["State.7.State"] as BoolStatusValueElement;
        var stateSlot8 = node["State.8.State"] as BoolStatusValueElement;
        level = node["State.Level"] as TextStatusValueElement;

        if (stateSlot1 != null)
        {
            watchList.Add(stateSlot1);
            // PropertyChangedEventManager holds the handler weakly, so the slot element does not
            // keep this state alive.
            PropertyChangedEventManager.AddHandler(stateSlot1, Node_PropertyChanged, "Value");
        }

        if (stateSlot2 != null)
        {
            watchList.Add(stateSlot2);
            PropertyChangedEventManager.AddHandler(stateSlot2, Node_PropertyChanged, "Value");
        }

        if (stateSlot3 != null)
        {
            watchList.Add(stateSlot3);
            PropertyChangedEventManager.AddHandler(stateSlot3, Node_PropertyChanged, "Value");
        }

        if (stateSlot4 != null)
        {
            watchList.Add(stateSlot4);
            PropertyChangedEventManager.AddHandler(stateSlot4, Node_PropertyChanged, "Value");
        }

        if (stateSlot5 != null)
        {
            watchList.Add(stateSlot5);
            PropertyChangedEventManager.AddHandler(stateSlot5, Node_PropertyChanged, "Value");
        }

        if (stateSlot6 != null)
        {
            watchList.Add(stateSlot6);
            PropertyChangedEventManager.AddHandler(stateSlot6, Node_PropertyChanged, "Value");
        }

        if (stateSlot7 != null)
        {
            watchList.Add(stateSlot7);
            PropertyChangedEventManager.AddHandler(stateSlot7, Node_PropertyChanged, "Value");
        }

        if (stateSlot8 != null)
        {
            watchList.Add(stateSlot8);
            PropertyChangedEventManager.AddHandler(stateSlot8, Node_PropertyChanged, "Value");
        }

        // Sets the initial State from the current values.
        Node_PropertyChanged(null, null);
    }

    private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Reset on each call, so level text that no longer matches a case falls back to the
        // default rather than keeping an earlier mapping.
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
                // Example: level "Warning" with slot 2 true gives Info, which FlagAggregation
                // ignores; level "Other" with default Danger and slot 2 true gives Danger.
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
