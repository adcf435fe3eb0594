/*
 * Rolls the colored indicator slots of every child under a node's "Flags" entry into one widget
 * state. Each child gets a nested tracker that watches up to four numbered State/Color pairs under
 * its "Icon" node and maps the first active pair's color name to a device state. The widget
 * listens for each tracker's State change and recomputes the worst state across all trackers. Both
 * levels compute once at construction, after subscribing, so a state exists before any change
 * arrives.
 */
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace GenericUIModule.Views.Widgets.ExtentedFlagsWidget
{
    public class ExtentedFlagsWidgetState : AbstractWidgetState
    {
        List<ExtentedFlagsState> extentedFlagsStates = new List<ExtentedFlagsState>();

        public ExtentedFlagsWidgetState(StatusNodeElement node)
        {
            // node is indexed without a null check, so the root must be non-null; a missing or
            // non-node "Flags" entry leaves the list empty.
            var fcn = node["Flags"];

            if (fcn is StatusNodeElement flagsNode)
            {
                var flags = flagsNode.Childern.OfType<StatusNodeElement>();
                foreach (var f in flags)
                {
                    // A child without an "Icon" node still gets a tracker; it receives null, which
                    // the tracker tolerates, and it stays Invalid.
                    var fs = new ExtentedFlagsState(f["Icon"] as StatusNodeElement);
                    extentedFlagsStates.Add(fs);
                    PropertyChangedEventManager.AddHandler(fs, ExtentedFlagsState_PropertyChanged, nameof(fs.State));
                }
            }

            // Initial aggregation; with no children it yields Invalid.
            ExtentedFlagsState_PropertyChanged(null, null);
        }

        /// <summary>
        /// Picks the most severe child state in the order Alarm, Warning, ChNotOk, Ok; Invalid
        /// results only when the list is empty or every child is Invalid. For children Ok, ChNotOk,
        /// Ok the result is ChNotOk; once Alarm is found the loop stops early.
        /// </summary>
        private void ExtentedFlagsState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CommonDeviceInterface.Device.StateEnum newState = Device.StateEnum.Invalid;

            foreach (var fs in extentedFlagsStates)
            {
                if (newState == Device.StateEnum.Alarm)
                    break;

                if (fs.State == Device.StateEnum.Alarm)
                    newState = Device.StateEnum.Alarm;

                if (newState == Device.StateEnum.Warning)
                    continue;

                if (fs.State == Device.StateEnum.Warning)
                    newState = Device.StateEnum.Warning;

                if (newState == Device.StateEnum.ChNotOk)
                    continue;

                if (fs.State == Device.StateEnum.ChNotOk)
                    newState = Device.StateEnum.ChNotOk;

                if (newState == Device.StateEnum.Ok)
                    continue;

                if (fs.State == Device.StateEnum.Ok)
                    newState = Device.StateEnum.Ok;
            }

            State = newState;
        }

        private class ExtentedFlagsState : BindableBase
        {
            const int StateCnt = 4;

            BoolStatusValueElement[] stateNodes = new BoolStatusValueElement[StateCnt];
            TextStatusValueElement[] colorNodes = new TextStatusValueElement[StateCnt];

            public ExtentedFlagsState(StatusNodeElement node)
            {
                // Looks up keys "1.State" through "4.State" and the matching ".Color" keys; absent
                // or wrongly typed entries stay null and are not subscribed.
                for (int i = 0; i < StateCnt; i++)
                {
                    stateNodes[i] = node?[(i + 1).ToString() + ".State"] as BoolStatusValueElement;
                    colorNodes[i] = node?[(i + 1).ToString() + ".Color"] as TextStatusValueElement;

                    if (stateNodes[i] != null)
                    {
                        PropertyChangedEventManager.AddHandler(stateNodes[i], Node_PropertyChanged, nameof(BoolStatusValueElement.Value));
                    }

                    if (colorNodes[i] != null)
                    {
                        PropertyChangedEventManager.AddHandler(colorNodes[i], Node_PropertyChanged, nameof(TextStatusValueElement.Value));
                    }
                }

                Node_PropertyChanged(null, null);
                
            }

            /// <summary>
            /// The lowest-numbered slot whose State is true and whose Color exists wins. For
            /// example, 1.State false and 2.State true with 2.Color "Warning" gives Warning
            /// whatever slots 3 and 4 hold; with no active slot the result is Invalid.
            /// </summary>
            private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                for (int i = 0; i < StateCnt; i++)
                {
                    if (stateNodes[i] != null && colorNodes[i] != null && stateNodes[i].Value)
                    {
                        State = ParseState(colorNodes[i].Value);
                        return;
                    }
                }

                State = Device.StateEnum.Invalid;
            }

            /// <summary>
            /// Exact, case-sensitive match; any other name, or null, maps to Invalid.
            /// </summary>
            private Device.StateEnum ParseState(string colorName)
            {
                switch (colorName)
                {
                    case "Danger":
                        return Device.StateEnum.Alarm;
                    case "Warning":
                        return Device.StateEnum.Warning;
                    case "ChNotOk":
                        return Device.StateEnum.ChNotOk;
                    case "Ok":
                        return Device.StateEnum.Ok;
                    default:
                        return Device.StateEnum.Invalid;
                }
            }

            Device.StateEnum _state = Device.StateEnum.Invalid;
            public Device.StateEnum State
            {
                get { return _state; }
                set
                {
                    // Raises only on real changes, so the widget re-aggregates only when a
                    // tracker's result differs.
                    if (_state != value)
                    {
                        _state = value;
                        RaisePropertyChanged(nameof(State));
                    }
                }
            }
        }

    }
}
