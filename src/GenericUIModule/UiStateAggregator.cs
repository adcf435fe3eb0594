/*
 * Combines the device states of many UI widgets into one bindable worst state. Parse takes a
 * status tree and drops every watch from an earlier call. It then creates widget states for nodes
 * under GUI.Global and under each channel's Widgets node in GUI.Channels, plus one state for each
 * error or warning notification, and watches each one's State property through the weak
 * property-changed manager. Any change of a watched State recomputes State from all watched
 * entries with GetWorstState. The static GetWorstState overloads also rank config and online
 * states and can be called on their own.
 */
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;
using CommonServiceLocator;
using GenericUIModule.ViewModels;
using GenericUIModule.Views.Helper;
using GenericUIModule.Views.Widgets;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GenericUIModule
{
    public class UiStateAggregator : BindableBase
    {
        /// <summary>
        /// Widget types resolved from the service locator; WidgetsTypeList fills this once, on
        /// first use.
        /// </summary>
        private IEnumerable<IWidget> _widgetsTypeList;
        /// <summary>
        /// Lock object for the one-time fill of _widgetsTypeList.
        /// </summary>
        private readonly object _widgetsTypeListMutex = new object();
        /// <summary>
        /// Widget states being watched; Widget_PropertyChanged reads all of them, so the list has
        /// to match exactly the entries that have a registered handler.
        /// </summary>
        private readonly List<AbstractWidgetState> widgetList = new List<AbstractWidgetState>();
        public UiStateAggregator()
        {
        }

        private IEnumerable<IWidget> WidgetsTypeList
        {
            get
            {
                // Double-checked lazy fill: the outer check avoids taking the lock once the list
                // exists, and the inner check keeps a thread that waited on the lock from
                // resolving the list a second time.
                if (_widgetsTypeList == null)
                {
                    lock (_widgetsTypeListMutex)
                    {
                        if (_widgetsTypeList == null)
                        {
                            try
                            {
                                _widgetsTypeList = ServiceLocator.Current.GetAllInstances<IWidget>().ToList();
                            }
                            catch
                            {
                                // Any failure during resolution caches an empty list, so no widget
                                // types are ever offered and resolution is not retried.
                                _widgetsTypeList = new List<IWidget>();
                            }
                        }
                    }
                }
                return _widgetsTypeList;
            }
        }

        private Device.StateEnum _state;
        /// <summary>
        /// Aggregated worst state; PropertyChanged is raised only when the value actually changes.
        /// </summary>
        public Device.StateEnum State
        {
            get => _state;
            set
            {
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Unsubscribes from every watched widget before clearing the list, so old widgets can no
        /// longer trigger recomputation, then resets State to Unknown.
        /// </summary>
        private void ClearWidgetWatch()
        {
            foreach (var w in widgetList)
            {
                PropertyChangedEventManager.RemoveHandler(w,Widget_PropertyChanged,nameof(AbstractWidgetState.State));  
            }
            widgetList.Clear();
            this.State = Device.StateEnum.Unknown;
        }
        
        /// <summary>
        /// The handler is filtered on the State property name only; widgetList, not the event
        /// manager, keeps the reference to the widget state.
        /// </summary>
        private void AddWidgetWatch(AbstractWidgetState widget)
        {
            widgetList.Add(widget);
            PropertyChangedEventManager.AddHandler(widget,Widget_PropertyChanged,nameof(AbstractWidgetState.State));
        }

        /// <summary>
        /// Offers the node to every known widget type. Each compatible type that returns a non-null
        /// state adds its own watch, so one node can produce several watched states, or none.
        /// </summary>
        private void ParseWidget(StatusNodeElement node)
        {
            foreach (var widget in WidgetsTypeList)
            {
                if (widget.Compatible(node))
                {
                    var widgetState = widget.CreateWidgetState(node);
                    if (widgetState != null)
                    {
                        AddWidgetWatch(widgetState);
                    }
                }
            }
        }

        /// <summary>
        /// This function calulates the 'Worst' device state from given states.
        /// </summary>
        /// <param name="stateList"></param>
        /// <returns>Worst state from given list</returns>
        public static Device.StateEnum GetWorstState(params Device.StateEnum[] stateList) =>GetWorstState(stateList.ToList());

        /// <summary>
        /// This function calulates the 'Worst' device state from given states.
        /// </summary>
        /// <param name="stateList"></param>
        /// <returns>Worst state from given list</returns>
        public static Device.StateEnum GetWorstState(IEnumerable<Device.StateEnum> stateList)
        {
            // Ranking, highest first: Stop_Triggered, Error, Alarm (Warning counts as Alarm),
            // Initializing, Leaking_Cables, Power_Off, Busy, Check, Measuring, Idle. Each step
            // takes s if it outranks wState and skips the lower checks once wState holds that
            // rank. Empty input, or input with only unranked values, gives Unknown. Example: Idle,
            // Warning, Busy yields Idle, then Alarm, then stays Alarm.
            Device.StateEnum wState = Device.StateEnum.Unknown;
            foreach (Device.StateEnum s in stateList)
            {
                // Nothing outranks Stop_Triggered, so the loop stops on the iteration after it is
                // found.
                if (wState == Device.StateEnum.Stop_Triggered) break;
                if (s == Device.StateEnum.Stop_Triggered) wState = Device.StateEnum.Stop_Triggered;
                if (wState == Device.StateEnum.Error) continue;

                if (s == Device.StateEnum.Error) wState = Device.StateEnum.Error;
                if (wState == Device.StateEnum.Alarm) continue;

                if (s == Device.StateEnum.Alarm || s == Device.StateEnum.Warning) wState = Device.StateEnum.Alarm;
                if (wState == Device.StateEnum.Initializing) continue;

                if (s == Device.StateEnum.Initializing) wState = Device.StateEnum.Initializing;
                if (wState == Device.StateEnum.Leaking_Cables) continue;

                if (s == Device.StateEnum.Leaking_Cables) wState = Device.StateEnum.Leaking_Cables;
                if (wState == Device.StateEnum.Warning) continue;

                // Warnings are reported as alarm
                if (s == Device.StateEnum.Warning) wState = Device.StateEnum.Alarm;
                if (wState == Device.StateEnum.Power_Off) continue;

                if (s == Device.StateEnum.Power_Off) wState = Device.StateEnum.Power_Off;
                if (wState == Device.StateEnum.Busy) continue;

                if (s == Device.StateEnum.Busy) wState = Device.StateEnum.Busy;
                if (wState == Device.StateEnum.Check) continue;

                if (s == Device.StateEnum.Check) wState = Device.StateEnum.Check;
                if (wState == Device.StateEnum.Measuring) continue;

                if (s == Device.StateEnum.Measuring) wState = Device.StateEnum.Measuring;
                if (wState == Device.StateEnum.Idle) continue;

                if (s == Device.StateEnum.Idle) wState = Device.StateEnum.Idle;
            }
            return wState;
        }

        /// <summary>
        /// This function calulates the 'Worst' device state from given states.
        /// </summary>
        /// <param name="stateList"></param>
        /// <returns>Worst state from given list</returns>
        public static Device.ConfigStateEnum GetWorstState(params Device.ConfigStateEnum[] stateList) =>GetWorstState(stateList.ToList());

        /// <summary>
        /// This function calulates the 'Worst' device state from given states.
        /// </summary>
        /// <param name="stateList"></param>
        /// <returns>Worst state from given list</returns>
        public static Device.ConfigStateEnum GetWorstState(IEnumerable<Device.ConfigStateEnum> stateList)
        {
            // Empty input yields ConfigOK. Ranking is NotConfigured, then Unknown, then Mismatch,
            // then ConfigOK. Example: Mismatch, Unknown yields Mismatch, then Unknown.
            Device.ConfigStateEnum wState = Device.ConfigStateEnum.ConfigOK;
            foreach (Device.ConfigStateEnum s in stateList)
            {
                // NotConfigured is the worst value and ends the scan at once, even after Unknown
                // was already seen.
                if (s == Device.ConfigStateEnum.NotConfigured) return Device.ConfigStateEnum.NotConfigured;
                if (wState == Device.ConfigStateEnum.Unknown) continue;

                if (s == Device.ConfigStateEnum.Unknown) wState = Device.ConfigStateEnum.Unknown;
                else if (wState != Device.ConfigStateEnum.Mismatch && s == Device.ConfigStateEnum.Mismatch) wState = Device.ConfigStateEnum.Mismatch;
            }
            return wState;
        }

        /// <summary>
        /// This function calulates the 'Worst' device state from given states.
        /// </summary>
        /// <param name="stateList"></param>
        /// <returns>Worst state from given list</returns>
        public static Device.OnlineStateEnum GetWorstState(params Device.OnlineStateEnum[] stateList) =>GetWorstState(stateList.ToList());

        /// <summary>
        /// This function calulates the 'Worst' device state from given states.
        /// </summary>
        /// <param name="stateList"></param>
        /// <returns>Worst state from given list</returns>
        public static Device.OnlineStateEnum GetWorstState(IEnumerable<Device.OnlineStateEnum> stateList)
        {
            // Ranking, highest first: Offline, Connecting, Disconnected, Online, Standby; empty
            // input or only other values give Unknown. Example: Standby, Online yields Standby,
            // then Online.
            Device.OnlineStateEnum wState = Device.OnlineStateEnum.Unknown;
            foreach (Device.OnlineStateEnum s in stateList)
            {
                // Offline outranks all other values, so the loop stops once wState holds it.
                if (wState == Device.OnlineStateEnum.Offline) break;
                if (s == Device.OnlineStateEnum.Offline) wState = Device.OnlineStateEnum.Offline;
                if (wState == Device.OnlineStateEnum.Connecting) continue;

                if (s == Device.OnlineStateEnum.Connecting) wState = Device.OnlineStateEnum.Connecting;
                if (wState == Device.OnlineStateEnum.Disconnected) continue;

                if (s == Device.OnlineStateEnum.Disconnected) wState = Device.OnlineStateEnum.Disconnected;
                if (wState == Device.OnlineStateEnum.Online) continue;

                if (s == Device.OnlineStateEnum.Online) wState = Device.OnlineStateEnum.Online;
                if (wState == Device.OnlineStateEnum.Standby) continue;

                if (s == Device.OnlineStateEnum.Standby) wState = Device.OnlineStateEnum.Standby;
            }
            return wState;
        }

        /// <summary>
        /// Ignores sender and arguments and rebuilds State from every watched entry, which lets
        /// Parse call it with nulls.
        /// </summary>
        private void Widget_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.State = GetWorstState(widgetList.Select(x => x.State));
        }

        /// <summary>
        /// Rebuilds the watch set from scratch; a node that is not a StatusNodeElement leaves no
        /// watches and State ends as Unknown.
        /// </summary>
        public void Parse(AbstractStatusElement node)
        {
            ClearWidgetWatch();
            if(node is StatusNodeElement aNode) 
            {
                #region GUI.Global
                // Each direct child node of GUI.Global is offered to the widget types; children
                // that are not nodes are skipped.
                if (aNode["GUI.Global"] is StatusNodeElement nGlobal)
                {
                    foreach (var wNode in nGlobal.Childern.OfType<StatusNodeElement>())
                    {
                        ParseWidget(wNode);
                    }
                }
                #endregion GUI.Gobal

                #region GUI.Channels
                // Under GUI.Channels, only the children of each channel's Widgets node are
                // offered; a channel without a Widgets node adds nothing.
                if (aNode["GUI.Channels"] is StatusNodeElement nChannels)
                {
                    foreach (var cNode in nChannels.Childern.OfType<StatusNodeElement>())
                    {
                        if (cNode["Widgets"] is StatusNodeElement widgets)
                        {
                            foreach (var nWidget in widgets.Childern.OfType<StatusNodeElement>())
                            {
                                ParseWidget(nWidget);
                            }
                        }
                    }
                }
                #endregion GUI.Channels

                #region GUI.Notification.Error
                // Notification nodes bypass the widget types: each one becomes a watched
                // NotificationState, created with Error here and with Warning in the block below.
                if (aNode["GUI.Notification.Error"] is StatusNodeElement nErrornotes)
                {
                    foreach (var nNotification in nErrornotes.Childern.OfType<StatusNodeElement>())
                        AddWidgetWatch(new NotificationState(nNotification, Device.StateEnum.Error));
                }
                #endregion NOTIFICATION.ERROR
                #region GUI.NOTIFICATION.WARNING
                if (aNode["GUI.Notification.Warning"] is StatusNodeElement nNoteWarnings)
                {
                    foreach (var nNoteWarning in nNoteWarnings.Childern.OfType<StatusNodeElement>())
                        AddWidgetWatch(new NotificationState(nNoteWarning, Device.StateEnum.Warning));
                }
                #endregion GUI.NOTIFICATION.WARNING
            }
            // Forces one recomputation, because adding watches raises no change by itself; with no
            // watches the result is Unknown.
            Widget_PropertyChanged(null,null);
        }
    }
}
