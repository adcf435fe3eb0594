/*
 * Reduces the colored indicator slots of each field under a node's "Fields" entry to one widget
 * state. Each field with an "Icon" node gets a nested tracker that reads up to four numbered
 * State/Color pairs and maps the first active pair's color name to a device state. The widget
 * listens for each tracker's State change and recomputes the most severe state over all trackers.
 * Both levels compute once at construction after subscribing.
 */
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace GenericUIModule.Views.Widgets.FieldsWidget
{
    public class FieldsWidgetState : AbstractWidgetState
    {
        List<FieldState> fieldStates = new List<FieldState>();

        public FieldsWidgetState(StatusNodeElement node)
        {
            // The root must be non-null; without a "Fields" node the list stays empty and the
            // state ends as Invalid.
            var fcn = node["Fields"];

            if(fcn is StatusNodeElement fn)
            {
                var fs = fn.Childern.OfType<StatusNodeElement>();
                foreach(var f in fs)
                {
                    // Fields lacking an "Icon" node are skipped entirely, so they neither count
                    // nor trigger updates.
                    if(f["Icon"] is StatusNodeElement iconNode)
                    {
                        var ns = new FieldState(iconNode);
                        fieldStates.Add(ns);
                        // Listens only for State changes, through the weak event manager, so the
                        // tracker holds no strong reference back to this widget.
                        PropertyChangedEventManager.AddHandler(ns, FieldState_PropertyChanged, nameof(ns.State));
                    }                       
                }
            }

            FieldState_PropertyChanged(null, null);
        }

        /// <summary>
        /// Severity order is Alarm, then Warning, ChNotOk, Ok; the first Alarm ends the loop, and a
        /// lower-ranked child never replaces a higher one. Fields Ok and Warning give Warning; no
        /// fields, or all Invalid, give Invalid.
        /// </summary>
        private void FieldState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CommonDeviceInterface.Device.StateEnum newState = Device.StateEnum.Invalid;

            foreach (var fs in fieldStates)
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

        private class FieldState : BindableBase
        {
            const int StateCnt = 4;

            BoolStatusValueElement[] stateNodes = new BoolStatusValueElement[StateCnt];
            TextStatusValueElement[] colorNodes = new TextStatusValueElement[StateCnt];

            public FieldState(StatusNodeElement node)
            {
                // node is indexed directly and must be non-null, which the caller's pattern check
                // ensures.
                for (int i = 0; i < StateCnt; i++)
                {
                    stateNodes[i] = node[(i + 1).ToString() + ".State"] as BoolStatusValueElement;
                    colorNodes[i] = node[(i + 1).ToString() + ".Color"] as TextStatusValueElement;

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
            /// Slots are checked from 1 to 4, and the first with both entries present and State
            /// true decides; a slot missing either entry is skipped. For example, 3.State true with
            /// 3.Color "Ok" and slots 1 and 2 false gives Ok.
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
            /// Matching is exact; unknown or null names map to Invalid.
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
                    // Notifies only on change, so the widget re-aggregates only on real
                    // differences.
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
