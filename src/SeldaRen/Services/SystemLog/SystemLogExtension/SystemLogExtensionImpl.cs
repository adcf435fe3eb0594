/*
 * A system extension that lists the system's log messages and drives its communication through a
 * state machine. The constructor takes the data-exchange, notification and command services from
 * the service locator and turns every notification and connection change into a state-machine
 * event. It then builds the machine, starting in InitState, with MaintenanceState as the error
 * state. AddLogItem appends entries to LogList through the GUI task handler, and they are shown
 * through a filtered view sorted newest first. The developer-mode event switches the minimum level
 * between Debug and Info and refreshes that view. Assigning AtgSocket moves all three
 * communication services onto the new socket and reports connect or disconnect to the machine.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;

using CommonServiceLocator;

using CommonUIInterface.AppHandling;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;

using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;

using log4net;

using Prism.Events;
using Prism.Mvvm;

using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyBaseInterface.WendySystem;

using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using System.Linq.Expressions;
using System.Windows.Data;
using System.ComponentModel;
using SeldaRen.Services.SystemLog.SystemLogExtension.StateMaschine;
using CommonUIInterface.Navigation;

namespace SeldaRen.Services.SystemLog.SystemLogExtension
{
    public class SystemLogExtensionImpl : BindableBase, IWendySystemExtension, IAdditionalRibbonItems, IMainRegionViewModel, ILoggedInUser, ICleanUp
    {
        private string _displayName;
        private FrameworkElement _view;
        private bool _isExpanded;
        /// <summary>
        /// Null until InitStateMaschine runs; OnStateMachineEvent uses ?. so events arriving before
        /// then are dropped.
        /// </summary>
        private DravaRia.StateMaschine.IStateMachine stateMaschine;
        private IAtgSocket _atgSocket;
        private IEnhancedDataExechange _enhancedDataExechange;
        private IEnhancedNotification _notification;
        private IEnhancedCommandExecution _commandExecution;
        /// <summary>
        /// Starts at NA; the setter raises a notification only when the value actually changes.
        /// </summary>
        private StateEnum _state = StateEnum.NA;

        public ObservableCollection<SystemLogItem> LogList
        {
            get;
            private set;
        } = new ObservableCollection<SystemLogItem>();

        /// <summary>
        /// Created, filtered and sorted on the first read of LogListView.
        /// </summary>
        private CollectionView _logListView = null;

        private readonly IEnumerable<RibbonItem> _additionalRibbonItems = new List<RibbonItem>();


        /// <summary>
        /// The minimum level an item needs in order to be shown: Info by default and Debug while
        /// developer mode is active.
        /// </summary>
        private SysLogLevel logLevel = SysLogLevel.Info;
        /// <summary>
        /// Fixed as readonly, so the filter always tests items against the Developer access level.
        /// </summary>
        private readonly SysLogAccessLevel accessLevel = SysLogAccessLevel.Developer;

        public SystemLogExtensionImpl(IWendySystem parent)
        {
            this.System = parent;
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<SystemLogExtensionImpl>(this, "SharedDictionaries_Gobal", "lblSystemMessages",
               z => z.DisplayName
           );

            // Prism's default Subscribe keeps only a weak reference to the handler and calls it on
            // the publisher's thread.
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);


            // The communication services are wired before the state machine exists, so any
            // notification raised between these two calls reaches a null machine and is lost.
            this.InitCommunicationServices();
            InitStateMaschine();
        }

        private void OnDeveloperModeChanged(bool active)
        {
            this.logLevel = active ? SysLogLevel.Debug : SysLogLevel.Info;
            // Refresh runs OnFilterLog again for every item under the new level; reading
            // LogListView creates the view if it does not exist yet.
            LogListView.Refresh();
        }

        public IWendySystem System { get; }

        public bool CanCreateVirtualClone(IWendySystem parent)
        {
            return false;
        }

        public IWendySystemExtension CreateVirtualClone(IWendySystem parent)
        {
            return null;
        }
        public StateEnum State
        {
            get
            {
                return this._state;
            }
            set
            {
                // Assigning the current value again raises nothing.
                if (this._state != value)
                {
                    this._state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public ConfigStateEnum ConfigState
        {
            get
            {
                return ConfigStateEnum.NotAvailable;
            }
        }

        public IEnumerable<RibbonItem> AdditionalRibbonItems
        {
            get
            {
                return this._additionalRibbonItems;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
                RaisePropertyChanged(nameof(Headline1));
            }
        }

        public void UpdateData(DateTime timestamp)
        {
            // The timestamp is wrapped in an update event; what happens next depends on the
            // current state.
            this.OnStateMachineEvent(new OnUpdateRequestedEvent(timestamp));
        }

        protected FrameworkElement CreateView()
        {
            return new SystemLogExtensionView { DataContext = this };
        }
        public object View
        {
            get
            {
                if (this._view == null)
                {
                    this._view = CreateView();
                }
                return this._view;
            }
        }

        public object Headline1
        {
            get
            {
                return DisplayName;
            }
        }

        public void GetsActiveView(Boolean active)
        {
        }

        public bool IsMarked
        {
            get
            {
                return false;
            }
        }

        [XmlIgnore]
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }
        #region StateMachine

        protected AbstractState CreateInitialState()
        {
            return new InitState();
        }

        protected AbstractState CreateErrorState(Exception ex)
        {
            // The exception is not used; every error leads to a new MaintenanceState.
            return new MaintenanceState();
        }

        private void InitStateMaschine()
        {
            // The factory gets the initial state, this object as context, a callback that builds
            // the error state from an exception, and a callback that returns this class's name.
            this.stateMaschine = ServiceLocator.Current.GetInstance<IStateMachineFactory>()
                .CreateStateMaschine(this.CreateInitialState(), this, ex => this.CreateErrorState(ex), () => this.GetType().Name);
        }

        public void OnStateMachineEvent(IStateMachineEvent evt)
        {
            this.stateMaschine?.OnStateMachineEvent(evt);
        }
        #endregion StateMachine

        // Communication
        #region CommunicationServices
        private void InitCommunicationServices()
        {
            this._enhancedDataExechange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();

            this._notification = ServiceLocator.Current.GetInstance<IEnhancedNotification>();
            // All five notification events are forwarded one-to-one as state-machine events by the
            // handlers below.
            this.Notification.BlockChanged += this.Notification_BlockChanged;
            this.Notification.BlockRemoved += this.Notification_BlockRemoved;
            this.Notification.OnSystemEvent += this.Notification_OnSystemEvent;
            this.Notification.OnCardEvent += this.Notification_OnCardEvent;
            this.Notification.OnLogEvent += this.Notification_OnLogEvent;

            this._commandExecution = ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();
        }





        private void Notification_OnLogEvent(object sender, WendyLogEvent e)
        {
            this.OnStateMachineEvent(new OnLogEventEvent(e));
        }
        #endregion CommunicationServices


        #region CommunicationEvent

        [XmlIgnore]
        public IAtgSocket AtgSocket
        {
            get
            {
                return this._atgSocket;
            }
            set
            {
                // Assigning the same socket again is a no-op, so no second connection event is
                // sent.
                if (this._atgSocket != value)
                {
                    // Handlers are removed from the old socket first, so its later connection-lost
                    // or wait-disconnect events no longer reach the machine.
                    if (this._atgSocket != null)
                    {
                        this._atgSocket.ConnectionLost -= this.ConnectionLost;
                        this._atgSocket.WaitDisconnect -= this.WaitDisconnect;
                    }
                    this._atgSocket = value;
                    // All three services are switched before any event is sent, so a state that
                    // reacts to OnConnectionEvent already talks over the new socket. Assigning
                    // null also passes null to them.
                    this.EnhancedDataExechange.Socket = this.AtgSocket;
                    this.Notification.Socket = this.AtgSocket;
                    this.CommandExecution.Socket = this.AtgSocket;
                    if (this._atgSocket != null)
                    {
                        this._atgSocket.ConnectionLost += this.ConnectionLost;
                        this._atgSocket.WaitDisconnect += this.WaitDisconnect;
                        this.OnStateMachineEvent(new OnConnectionEvent());
                    }
                    else
                    {
                        // Clearing the socket is reported to the machine as a disconnection, the
                        // same event a lost connection sends.
                        this.OnStateMachineEvent(new OnDisconnectionEvent());
                    }
                }
            }
        }



        private void Notification_BlockChanged(object sender, AbstractBlock e)
        {
            this.OnStateMachineEvent(new OnBlockChangedEvent(e));
        }

        private void Notification_BlockRemoved(object sender, BlockRemovedEventArgs e)
        {
            this.OnStateMachineEvent(new OnBlockRemovedEvent((byte)e.Component, (byte)e.Index));
        }

        private void Notification_OnSystemEvent(object sender, WendyEvent e)
        {
            this.OnStateMachineEvent(new OnSystemEventEvent(e));
        }

        private void Notification_OnCardEvent(object sender, WendyCardEvent e)
        {
            this.OnStateMachineEvent(new OnCardEventEvent(e));
        }

        private void ConnectionLost(object sender, Exception e)
        {
            // The exception is ignored. CurrentUser is re-raised so bindings re-read the user
            // after the link drops.
            this.OnStateMachineEvent(new OnDisconnectionEvent());
            RaisePropertyChanged(nameof(CurrentUser));
        }

        private void WaitDisconnect(object sender, EventArgs e)
        {
            this.OnStateMachineEvent(new OnWaitDisconnectionEvent());
        }
        #endregion CommunicationEvent

        // Communication
        #region CommunicationServices

        [XmlIgnore]
        public IEnhancedDataExechange EnhancedDataExechange
        {
            get
            {
                return this._enhancedDataExechange;
            }
        }

        [XmlIgnore]
        public IEnhancedNotification Notification
        {
            get
            {
                return this._notification;
            }
        }

        [XmlIgnore]
        public IEnhancedCommandExecution CommandExecution
        {
            get
            {
                return this._commandExecution;
            }
        }

        #endregion CommunicationServices


        #region Log
        public CollectionView LogListView
        {
            get
            {
                if (this._logListView == null)
                {
                    // The default view is shared by every binding to LogList, so this filter and
                    // sort apply to all of them. For an ObservableCollection the default view
                    // derives from CollectionView, which is what makes this cast hold.
                    this._logListView = (CollectionView)CollectionViewSource.GetDefaultView(LogList);
                    this._logListView.Filter += OnFilterLog;
                    // Sorts descending by Time, so the newest entry is on top regardless of the
                    // order of insertion.
                    this._logListView.SortDescriptions.Add(new SortDescription(nameof(SystemLogItem.Time), ListSortDirection.Descending));
                }
                return this._logListView;
            }
        }

        private bool OnFilterLog(object item)
        {
            if (item is SystemLogItem logItem)
            {
                // Anything that is not a SystemLogItem is hidden.
                return logItem.CheckLogLevel(logLevel, accessLevel);
            }
            return false;
        }
        public void AddLogItem(SystemLogItem item)
        {

            // The add goes through the GUI task handler, because LogList is the source of a view
            // that the UI is bound to.
            UiTaskHandler.DoInGUISync(() =>
            {
                this.LogList.Add(item);
            }, false);

        }
        #endregion Log

        #region ILoggedInUser
        public IUserInfo CurrentUser
        {
            get
            {
                return this.System.CurrentUser;
            }
        }

        public virtual void OnCurrentUserRightsChanged()
        {
        }

        #endregion ILoggedInUser

        public void CleanUp()
        {
            // Takes the view out of the navigation history; _view is still null if View was never
            // read.
            ServiceLocator.Current.GetInstance<INavigationManager>().RemoveFromHistory(_view);
        }

    }
}
