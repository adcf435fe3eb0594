/*
 * Combines the colors of every flag under a node's "Flags" entry, plus an optional "HeadFlag"
 * node, into one widget state. Each flag gets a nested tracker that reads a boolean State, picks
 * its TrueColor or FalseColor name and maps that name to a device state. The widget subscribes to
 * each tracker's State change and recomputes the most severe state over all of them. Both levels
 * compute once at construction, so a state is set before any change arrives.
 */
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GenericUIModule.Views.Widgets.FlagsWidget
{
    public class FlagsWidgetState : AbstractWidgetState
    {
        List<FlagState> flagStates = new List<FlagState>();

        public FlagsWidgetState(StatusNodeElement node)
        {
            // node must be non-null; a missing or non-node "Flags" entry adds no flags.
            var fcn = node["Flags"];

            if(fcn is StatusNodeElement flagsNode)
            {
                var flags = flagsNode.Childern.OfType<StatusNodeElement>();
                foreach(var f in flags)
                {
                    var fs = new FlagState(f);
                    flagStates.Add(fs);
                    PropertyChangedEventManager.AddHandler(fs, FlagState_PropertyChanged, nameof(fs.State));
                }
            }

            // The head flag is tracked like any other flag and appended last; its position does
            // not matter, since the aggregation keeps the most severe state.
            var hcn = node["HeadFlag"];
            if(hcn is StatusNodeElement hn)
            {
                var fs = new FlagState(hn);
                flagStates.Add(fs);
                PropertyChangedEventManager.AddHandler(fs, FlagState_PropertyChanged, nameof(fs.State));
            }

            FlagState_PropertyChanged(null, null);
        }

        /// <summary>
        /// The result ranks Alarm over Warning over ChNotOk over Ok, with Invalid only for an empty
        /// list or all-Invalid flags. For example, flags Ok, Invalid, Warning give Warning.
        /// </summary>
        private void FlagState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CommonDeviceInterface.Device.StateEnum newState = Device.StateEnum.Invalid;

            foreach (var fs in flagStates)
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
        
        private class FlagState : BindableBase
        {
            BoolStatusValueElement stateNode;
            TextStatusValueElement trueColorNode;
            TextStatusValueElement falseColorNode;

            public FlagState(StatusNodeElement node)
            {
                // Any of the three entries may be absent or of another type; only present ones are
                // subscribed.
                stateNode = node["State"] as BoolStatusValueElement;
                trueColorNode = node["TrueColor"] as TextStatusValueElement;
                falseColorNode = node["FalseColor"] as TextStatusValueElement;

                if(stateNode != null)
                {
                    // nameof(stateNode.Value) yields "Value", so only Value changes trigger
                    // recomputation.
                    PropertyChangedEventManager.AddHandler(stateNode, Node_PropertyChanged, nameof(stateNode.Value));
                }

                if(trueColorNode != null)
                {
                    PropertyChangedEventManager.AddHandler(trueColorNode, Node_PropertyChanged, nameof(trueColorNode.Value));
                }

                if (falseColorNode != null)
                {
                    PropertyChangedEventManager.AddHandler(falseColorNode, Node_PropertyChanged, nameof(falseColorNode.Value));
                }

                Node_PropertyChanged(null, null);
            }

            /// <summary>
            /// All three entries are required; if any is missing the flag is Invalid even when the
            /// needed color exists. With State true and TrueColor "Danger" the flag becomes Alarm;
            /// with State false the FalseColor name decides.
            /// </summary>
            private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (stateNode != null && trueColorNode != null && falseColorNode != null)
                {
                    if (stateNode.Value)
                        State = ParseState(trueColorNode.Value);
                    else
                        State = ParseState(falseColorNode.Value);
                }
                else
                    State = Device.StateEnum.Invalid;
            }

            /// <summary>
            /// Exact match on the name; unrecognized text or null gives Invalid.
            /// </summary>
            private Device.StateEnum ParseState(string colorName)
            {
                switch(colorName)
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
                    // Change notification fires only when the value differs, so the widget
                    // recomputes only on real changes.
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
