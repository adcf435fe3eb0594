/*
 * Provides the shared base for a device service that links lazily resolved application services,
 * protocol objects bound to one socket, and a state machine. The constructor fixes the order:
 * services first, then the config-list subscription, then the protocol objects with their
 * notification handlers, then the state machine, and last System and Key. Socket events, protocol
 * notifications, key assignment, config changes and update requests all become state machine
 * events through OnStateMachineEvent. The OnlineState, ConfigState and StatusRoot setters write
 * into the status tree and raise property changes for bound views. Running configurations live in
 * the current project, keyed by Key. Paste and drop try a config as given first, then again after
 * ConfigProfileManager.Transfer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonAdministrativeInterface.Reporting;
using CommonAdministrativeInterface.Settings;
using CommonCalculationInterface;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.Clipboard;
using CommonUIInterface.DragAndDrop;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterface.UiTimer;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.ViewModels;
using log4net;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyBaseInterface.WendySystem;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace WendyBaseInterface.WendyServices
{
    /// <summary>
    /// Service Base
    /// </summary>
    /// <typeparam name="Tcfg"></typeparam>
    public abstract class AbstractServiceBase<Tcfg> : BindableBase, IWendyService, IConfigurableDevice<Tcfg>, IStatusRoot, ICommandable, IMainRegionViewModel
        where Tcfg: class, CommonDeviceInterfaces.Device.IDeviceConfig
    {
        /// <summary>Declaring Type for Logging with log4net</summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Private Fields ....
        /// <summary>
        /// Created on the first read of StatusRootObserver and reused afterwards; the StatusRoot
        /// setter hands each new tree to it.
        /// </summary>
        private StatusRootObserver _statusRootObserver;
        private AbstractStatusElement _statusRoot;
        /// <summary>
        /// Caches the items from CreateAdditionalRibbonItems so that later ribbon rebuilds reuse
        /// them and only re-create the factory items.
        /// </summary>
        private IEnumerable<RibbonItem> _additionalRibbonItems;
        /// <summary>
        /// Holds the merged list, sorted by Order, that AdditionalRibbonItems exposes. It stays
        /// null until the first read or until UpdateRibbonList assigns it.
        /// </summary>
        private IEnumerable<RibbonItem> _additionalRibbonItemsList;
        #endregion

        #region Private Fields -> Usefull Services
        /// <summary>
        /// Each Lazy in this group defers its lookup to the first read of the matching property, so
        /// a service only has to be registered by the time it is first used. Lazy's default
        /// thread-safe mode resolves it once even when two threads read it at the same time.
        /// </summary>
        private Lazy<ResourceDictionary> _globalResources;
        private Lazy<IConfigProfileManager> _configProfileManager;
        private Lazy<IMsgProvider> _msgProvider;
        private Lazy<IBusyIndicator> _busyIndicator;
        private Lazy<IProjectManager> _projectMgr;
        private Lazy<Ii18nManager> _i18nMgr;
        private Lazy<IConfigEditor> _configEditor;
        private Lazy<IEventAggregator> _eventAggregator;
        private Lazy<IUiTimer> _uiTimer;
        private Lazy<IAppFolder> _appFolder;
        private Lazy<IFileCache> _fileCache;
        private Lazy<IWaveformLoader> _waveformLoader;
        private Lazy<IWaveformSynchronizer> _waveformSynchronizer;
        private Lazy<IRegionManager> _mainRegionManager;
        private Lazy<INavigationManager> _navigationManager;
        private Lazy<IWizardProvider> _wizardProvider;
        private Lazy<IWendyRibbonFactory> _wendyRibbonFactory;
        #endregion

        #region Private Fields -> Communication
        /// <summary>
        /// Socket for Message transmission
        /// </summary>
        private IAtgSocket _atgSocket;
        /// <summary>
        /// WendyProtocol Functionality Set Data Access
        /// </summary>
        private WendyProtocol.EnhancedDataExechangeProtocol.IEnhancedDataExechange _enhancedDataExechange;
        /// <summary>
        /// WendyProtocol Functionality Set Notification
        /// </summary>
        private WendyProtocol.EnhancedNotificationProtocol.IEnhancedNotification _notification;
        /// <summary>
        /// Wendy Functionality Set Command Execution
        /// </summary>
        private WendyProtocol.EnhancedCommandExecutionProtocol.IEnhancedCommandExecution _commandExecution;
        #endregion

        #region Private Fields -> StateMachine
        /// <summary>
        /// Created in InitStateMaschine and set to null by CleanUp. OnStateMachineEvent silently
        /// drops events while it is null.
        /// </summary>
        private IStateMachine stateMaschine;
        #endregion

        #region IDevice base Members
        private IDeviceKey _key;
        /// <summary>
        /// Selects how State is computed. Only the Online value exposes InnerState.
        /// </summary>
        private OnlineStateEnum _onlineState;
        private ConfigStateEnum _configState;
        /// <summary>
        /// Starts as Unknown, so an online service reports Unknown until something sets InnerState.
        /// </summary>
        private StateEnum innerState = StateEnum.Unknown;
        private string _displayName;
        /// <summary>
        /// Built on the first read of View and kept. CleanUp removes this same instance from the
        /// navigation history.
        /// </summary>
        private FrameworkElement _view;
        private bool _isExpanded;
        #endregion

        #region Constructors
        /// <summary>
        /// Basic Constructor
        /// </summary>
        /// <param name="system">Parent System</param>
        public AbstractServiceBase(IWendySystem system)
        {
            //Initializer should be called before any other init
            InitUsefullServices();
            // Must follow InitUsefullServices because it reads EventAggregator, whose Lazy is
            // created there.
            InitEventSubscriptions();
            // Attaches the notification handlers before the state machine exists. A notification
            // arriving in that gap is dropped by the null check in OnStateMachineEvent.
            InitCommunicationServices();
            // Calls the virtual CreateInitialState while this constructor runs. That happens
            // before the derived constructor body and before System is set, so an override must
            // not depend on either.
            InitStateMaschine();

            // System is assigned only after the state machine is built, which is why CreateKey
            // receives the system as a parameter.
            System = system;

            // Must come last: the Key setter posts OnKeyAssignEvent to the state machine created
            // above and computes ConfigState through ConfigEditor.
            Key = CreateKey(system);
        }

        /// <summary>
        /// Destructor finalizer
        /// </summary>
        ~AbstractServiceBase()
        {
            // Runs on the finalizer thread when the object is collected and does the same teardown
            // as an explicit CleanUp call.
            CleanUp();
        }
        #endregion

        #region Abstract Members
        /// <summary>
        /// Create the device key of this service
        /// </summary>
        /// <param name="system">Parent System</param>
        protected abstract IDeviceKey CreateKey(IWendySystem system);

        /// <summary>
        /// Com card that is used by this service
        /// </summary>
        protected abstract IDevice GetActiveComCard();

        /// <summary>
        /// Initial state of the state machine
        /// </summary>
        protected abstract AbstractState CreateInitialState();

        /// <summary>
        /// Error state of the state machine
        /// </summary>
        protected abstract AbstractState CreateErrorState(Exception ex);

        /// <summary>
        /// Create the view of this service
        /// </summary>
        protected abstract FrameworkElement CreateView();

        /// <summary>
        /// Send the configuration to the device
        /// </summary>
        protected abstract void InnerSendConfig(IDeviceConfig config);

        public abstract IDeviceConfig RecvConfig();

        /// <summary>
        /// Paste, drop and AcceptsObject all call this twice at most: once on the config as given
        /// and once on the result of ConfigProfileManager.Transfer.
        /// </summary>
        public abstract bool AcceptsConfig(IDeviceConfig config);

        public abstract void DeleteConfiguration();
        #endregion

        #region Properties and Methods
        /// <summary>Parent System</summary>
        public IWendySystem System
        {
            get;
        }

        /// <summary>Com Card that use this Service</summary>
        public string ActiveComCardName
        {
            get
            {
                // Evaluated on every read, so the name follows whichever card the subclass reports
                // at that moment. The fixed label is used when no card is returned.
                var card = GetActiveComCard();
                if (card != null)
                {
                    return card.DisplayName;
                }
                else
                {
                    return "Com card";
                }
            }
        }

        #region IDevice base Members
        public DeviceTypeVersionPriority RunningConfigVersion
        {
            get
            {
                // Fixed value for every service derived from this class.
                return DeviceTypeVersionPriority.Wendy;
            }
        }

        /// <summary>
        /// Update Status Information
        /// </summary>
        public void UpdateData(DateTime timestamp)
        {
            // Does no polling itself: the timestamp is wrapped in an update event, and the current
            // state decides what to do with it.
            OnStateMachineEvent(new OnUpdateRequestedEvent(timestamp));
        }
        #endregion
        #endregion

        #region Status
        /// <summary>
        /// Root Status Element Observer
        /// </summary>
        protected StatusRootObserver StatusRootObserver
        {
            get
            {
                // Created on demand, so the StatusRoot setter can forward a tree even before
                // anything else has touched the observer.
                if (_statusRootObserver == null)
                {
                    _statusRootObserver = new StatusRootObserver();
                }

                return (_statusRootObserver);
            }
        }

        /// <summary>
        /// the device part to be displayed in the gui in XML
        /// </summary>
        [XmlIgnore]
        public AbstractStatusElement StatusRoot
        {
            get { return _statusRoot; }
            set
            {
                // The new tree is stored before CheckConfigState runs, so the CS value is written
                // into this tree rather than the previous one.
                _statusRoot = value;
                // Keeps the observer pointing at the same tree that StatusRoot returns.
                StatusRootObserver.StatusRoot = value;
                CheckConfigState();
                this.RaisePropertyChanged("StatusRoot");

                // The ribbon rebuild is queued asynchronously on the GUI thread, so it may run
                // after OnStatusRootChanged has already returned.
                UiTaskHandler.DoInGUIASync(delegate
                {
                    UpdateRibbonList();
                });
                // Hook for subclasses. It runs after the field, observer, config state and change
                // notification are all updated.
                OnStatusRootChanged();
            }
        }

        /// <summary>
        /// a Method that i executed when the StatusRoot Property is changed.
        /// </summary>
        protected virtual void OnStatusRootChanged()
        {

        }

        #region Ribbon handling
        /// <summary>
        /// Override to add device-specific ribbon entries. The result is requested once, cached,
        /// merged with the factory's items for this service and sorted by Order.
        /// </summary>
        protected virtual IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
        {
            return new List<RibbonItem>();
        }

        private void UpdateRibbonList()
        {
            if(_additionalRibbonItems == null)
            {
                //do a request to device
                _additionalRibbonItems = CreateAdditionalRibbonItems();
            }
            // Subclass items come from the cache while factory items are re-created on each call;
            // assigning through the setter raises the change notification. Example: subclass items
            // with Order 2 and factory items with Order 1 and 3 give the list 1, 2, 3. OrderBy
            // keeps items with equal Order in their source order.
            AdditionalRibbonItems = _additionalRibbonItems.Concat(WendyRibbonFactory.CreateRibbonItems(this)).OrderBy(x => x.Order).ToList();
        } 

        /// <summary>
        /// Addition Ribbon items
        /// </summary>
        [XmlIgnore]
        public IEnumerable<RibbonItem> AdditionalRibbonItems
        {
            get
            {
                // First read builds the list the same way as UpdateRibbonList but without raising
                // a change notification, since nothing was bound to an earlier value.
                if(_additionalRibbonItemsList == null)
                {
                    if (_additionalRibbonItems == null)
                    {
                        _additionalRibbonItems = CreateAdditionalRibbonItems();
                    }
                    _additionalRibbonItemsList = _additionalRibbonItems.Concat(WendyRibbonFactory.CreateRibbonItems(this)).OrderBy(x => x.Order).ToList();
                }
                return _additionalRibbonItemsList;
            }
            // Private so that only UpdateRibbonList replaces the list and raises the notification.
            private set
            {
                _additionalRibbonItemsList = value;
                RaisePropertyChanged(nameof(AdditionalRibbonItems));
            }
        }
        #endregion
        #endregion

        #region Event subscriptions
        /// <summary>
        /// Subscription to the event that is raised when the configuration of one device changes.
        /// </summary>
        private void InitEventSubscriptions()
        {
            // Every instance subscribes with its own handler, and the handler ignores keys other
            // than this service's Key.
            EventAggregator.GetEvent<DeviceConfigListChangedEvent>().Subscribe(OnDeviceConfigListChanged);
        }

        /// <summary>
        /// Processing changes to the device configuration.
        /// </summary>
        /// <param name="key">Device Key with changes.</param>
        private void OnDeviceConfigListChanged(IDeviceKey key)
        {
            //Test to my Device
            if (Key != null && Key.Equals(key))
            {
                // Only a change for this exact key triggers a config state recomputation. Before
                // Key is set, every change is ignored.
                CheckConfigState();
            }
        }
        #endregion

        #region configCompare
        /// <summary>
        /// Check and Update CS Value to Enhanced Header
        /// </summary>
        public virtual void CheckConfigState()
        {
            // ConfigEditor derives the state from this service. The ConfigState setter then pushes
            // it into the status tree.
            ConfigState = ConfigEditor.GetConfigState(this);
        }
        #endregion

        #region Useful Services
        /// <summary>
        /// Initialize Useful Services
        /// </summary>
        private void InitUsefullServices()
        {
            // Only factories are stored here; ServiceLocator is not called until a property reads
            // a Value.
            _configProfileManager = new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());
            _busyIndicator = new Lazy<IBusyIndicator>(() => ServiceLocator.Current.GetInstance<IBusyIndicator>());
            _msgProvider = new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());
            _projectMgr = new Lazy<IProjectManager>(() => ServiceLocator.Current.GetInstance<IProjectManager>());
            _i18nMgr = new Lazy<Ii18nManager>(() => ServiceLocator.Current.GetInstance<Ii18nManager>());
            _configEditor = new Lazy<IConfigEditor>(() => ServiceLocator.Current.GetInstance<IConfigEditor>());
            _eventAggregator = new Lazy<IEventAggregator>(() => ServiceLocator.Current.GetInstance<IEventAggregator>());
            _uiTimer = new Lazy<IUiTimer>(() => ServiceLocator.Current.GetInstance<IUiTimer>());
            _appFolder = new Lazy<IAppFolder>(() => ServiceLocator.Current.GetInstance<IAppFolder>());
            _fileCache = new Lazy<IFileCache>(() => ServiceLocator.Current.GetInstance<IFileCache>());
            _navigationManager = new Lazy<INavigationManager>(() => ServiceLocator.Current.GetInstance<INavigationManager>());
            _mainRegionManager = new Lazy<IRegionManager>(() => ServiceLocator.Current.GetInstance<IRegionManager>());
            _waveformLoader = new Lazy<IWaveformLoader>(() => ServiceLocator.Current.GetInstance<IWaveformLoader>());
            _waveformSynchronizer = new Lazy<IWaveformSynchronizer>(() => ServiceLocator.Current.GetInstance<IWaveformSynchronizer>());
            _wizardProvider = new Lazy<IWizardProvider>(() => ServiceLocator.Current.GetInstance<IWizardProvider>());
            _wendyRibbonFactory = new Lazy<IWendyRibbonFactory>(() => ServiceLocator.Current.GetInstance<IWendyRibbonFactory>());

            // Not taken from the ServiceLocator: each service instance gets its own
            // GlobalResourceDictionary, built on the first read of GlobalResources.
            _globalResources = new Lazy<ResourceDictionary>(() => new GlobalResourceDictionary());
        }

        [XmlIgnore]
        public ResourceDictionary GlobalResources
        {
            get
            {
                return _globalResources.Value;
            }
        }

        [XmlIgnore]
        public IConfigProfileManager ConfigProfileManager
        {
            get
            {
                return _configProfileManager.Value;
            }
        }

        [XmlIgnore]
        public IMsgProvider MsgProvider
        {
            get
            {
                return _msgProvider.Value;
            }
        }

        [XmlIgnore]
        public IBusyIndicator BusyIndicator
        {
            get
            {
                return _busyIndicator.Value;
            }
        }

        [XmlIgnore]
        public IProjectManager ProjectMgr
        {
            get
            {
                return _projectMgr.Value;
            }
        }

        [XmlIgnore]
        public Ii18nManager I18nMgr
        {
            get
            {
                return _i18nMgr.Value;
            }
        }

        [XmlIgnore]
        public IConfigEditor ConfigEditor
        {
            get
            {
                return _configEditor.Value;
            }
        }

        [XmlIgnore]
        public IEventAggregator EventAggregator
        {
            get
            {
                return _eventAggregator.Value;
            }
        }

        [XmlIgnore]
        public IUiTimer UiTimer
        {
            get
            {
                return _uiTimer.Value;
            }
        }

        [XmlIgnore]
        public IAppFolder AppFolder
        {
            get
            {
                return _appFolder.Value;
            }
        }

        [XmlIgnore]
        public IFileCache FileCache
        {
            get
            {
                return _fileCache.Value;
            }
        }

        [XmlIgnore]
        public IWaveformLoader WaveformLoader
        {
            get
            {
                return _waveformLoader.Value;
            }
        }

        [XmlIgnore]
        public IWaveformSynchronizer WaveformSynchronizer
        {
            get
            {
                return _waveformSynchronizer.Value;
            }
        }

        [XmlIgnore]
        public IRegionManager MainRegionManager
        {
            get
            {
                return _mainRegionManager.Value;
            }
        }

        [XmlIgnore]
        public IRegion MainRegion
        {
            get
            {
                // Looked up by the fixed region name on every read, through the lazily resolved
                // region manager.
                return MainRegionManager.Regions["MainRegion"];
            }
        }

        [XmlIgnore]
        public INavigationManager NavigationManager
        {
            get
            {
                return _navigationManager.Value;
            }
        }

        [XmlIgnore]
        public IWizardProvider WizardProvider
        {
            get
            {
                return _wizardProvider.Value;
            }
        }
        [XmlIgnore]
        public IWendyRibbonFactory WendyRibbonFactory
        {
            get
            {
                return _wendyRibbonFactory.Value;
            }
        }
        #endregion

        #region Communication
        private void InitCommunicationServices()
        {
            // Unlike the lazy services, the protocol objects are resolved at once because their
            // events must be subscribed during construction.
            _enhancedDataExechange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
            _notification = ServiceLocator.Current.GetInstance<IEnhancedNotification>();

            // The handlers are attached to the resolved notification object, not to a socket, so
            // they stay in place when AtgSocket changes.
            Notification.BlockChanged += new EventHandler<AbstractBlock>(Notification_BlockChanged);
            Notification.BlockRemoved += new EventHandler<BlockRemovedEventArgs>(Notification_BlockRemoved);
            Notification.OnSystemEvent += new EventHandler<WendyEvent>(Notification_OnSystemEvent);
            Notification.OnCardEvent += new EventHandler<WendyCardEvent>(Notification_OnCardEvent);

            _commandExecution = ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();
        }

        /// <summary>
        /// ATG Socket Property
        /// </summary>
        [XmlIgnore]
        public IAtgSocket AtgSocket
        {
            get
            {
                return _atgSocket;
            }

            set
            {
                // Assigning the same reference again does nothing, so no duplicate connection
                // event is posted.
                if (_atgSocket != value)
                {
                    if (_atgSocket != null)
                    {
                        // The old socket is unhooked first, so it can no longer post disconnection
                        // events for this service.
                        _atgSocket.ConnectionLost -= ConnectionLost;
                        _atgSocket.WaitDisconnect -= WaitDisconnect;
                    }

                    _atgSocket = value;

                    // All three protocol objects receive the new socket, including null, before
                    // the connection event is posted. A state reacting to OnConnectionEvent
                    // therefore already finds them bound.
                    EnhancedDataExechange.Socket = AtgSocket;
                    Notification.Socket = AtgSocket;
                    CommandExecution.Socket = AtgSocket;

                    if (_atgSocket != null)
                    {
                        _atgSocket.ConnectionLost += ConnectionLost;
                        _atgSocket.WaitDisconnect += WaitDisconnect;
                        // A non-null socket always means connected here. Setting null takes the
                        // disconnection branch instead.
                        OnStateMachineEvent(new OnConnectionEvent());
                    }
                    else
                    {
                        OnStateMachineEvent(new OnDisconnectionEvent());
                    }
                }
            }
        }

        /// <summary>
        /// This handler and the ones below only translate a notification or socket event into a
        /// state machine event. The actual handling happens in the current state.
        /// </summary>
        private void Notification_BlockChanged(object sender, AbstractBlock e)
        {
            OnStateMachineEvent(new OnBlockChangedEvent(e));
        }

        private void Notification_BlockRemoved(object sender, BlockRemovedEventArgs e)
        {
            // Component and Index are cast to byte to match the event's constructor.
            OnStateMachineEvent(new OnBlockRemovedEvent((byte)e.Component, (byte)e.Index));
        }

        private void Notification_OnSystemEvent(object sender, WendyEvent e)
        {
            OnStateMachineEvent(new OnSystemEventEvent(e));
        }
        private void Notification_OnCardEvent(object sender, WendyCardEvent e)
        {
            OnStateMachineEvent(new OnCardEventEvent(e));
        }
        /// <summary>
        /// Posts the same event as setting AtgSocket to null, but the socket stays assigned and
        /// subscribed.
        /// </summary>
        private void ConnectionLost(object sender, Exception e)
        {
            OnStateMachineEvent(new OnDisconnectionEvent());
        }
        /// <summary>
        /// Kept separate from ConnectionLost so that states can tell a pending disconnect from a
        /// lost connection.
        /// </summary>
        private void WaitDisconnect(object sender, EventArgs e)
        {
            OnStateMachineEvent(new OnWaitDisconnectionEvent());
        }

        /// <summary>
        /// WendyProtocol Functionality Set Data Access
        /// </summary>
        [XmlIgnore]
        public IEnhancedDataExechange EnhancedDataExechange
        {
            get
            {
                return _enhancedDataExechange;
            }
        }

        /// <summary>
        /// WendyProtocol Functionality Set Notification
        /// </summary>
        [XmlIgnore]
        public IEnhancedNotification Notification
        {
            get
            {
                return _notification;
            }
        }

        /// <summary>
        /// WendyProtocol Functionality Set Command Execution
        /// </summary>
        [XmlIgnore]
        public IEnhancedCommandExecution CommandExecution
        {
            get
            {
                return _commandExecution;
            }
        }
        #endregion

        #region State Maschine
        private void InitStateMaschine()
        {
            // The factory receives the initial state, this service as owner, a callback that
            // builds the error state from an exception, and a callback that names the machine
            // after the runtime type. The name is therefore the derived class name, not the
            // generic base name.
            stateMaschine = ServiceLocator.Current.GetInstance<IStateMachineFactory>()
                                            .CreateStateMaschine(CreateInitialState(), this, 
                                                            (ex) =>
                                                            {
                                                                return CreateErrorState(ex);
                                                            },
                                                            () =>
                                                            {
                                                                return GetType().Name;
                                                            });
        }

        public void OnStateMachineEvent(IStateMachineEvent evt)
        {
            // Events posted before construction finishes or after CleanUp are dropped instead of
            // throwing.
            if (stateMaschine != null)
            {
                stateMaschine.OnStateMachineEvent(evt);
            }
        }
        #endregion

        #region Device base Members
        /// <summary>
        /// Mirrors DisplayName, which is why the DisplayName and ConfigState setters also raise
        /// Headline1.
        /// </summary>
        public object Headline1 { get => DisplayName; }
        public void GetsActiveView(bool active) { }

        public IDeviceKey Key
        {
            get
            {
                return _key;
            }

            protected set
            {
                _key = value;
                // Posts the key to the state machine, then recomputes the config state through the
                // same path a config-list change for this key takes.
                OnStateMachineEvent(new OnKeyAssignEvent(value));
                //set the CS Value by device Configuration
                OnDeviceConfigListChanged(Key);
            }
        }

        /// <summary>
        /// A static event is shared by all instances of the same closed generic type. One service's
        /// online change therefore reaches every subscriber for that Tcfg, with a null sender and
        /// null args.
        /// </summary>
        protected static event EventHandler OnlineStateChanged;

        /// <summary>
        /// Notify all device on online state change
        /// </summary>
        private static void NotifyOnlineStateChanged()
        {
            OnlineStateChanged?.Invoke(null, null);
        }

        [XmlIgnore]
        public OnlineStateEnum OnlineState
        {
            get
            {
                return _onlineState;
            }
            set
            {
                // Stored first, because the State getter and the fallback element below both read
                // OnlineState.
                _onlineState = value;

                // Only a StatusNodeElement tree gets the flag. With no tree, only the field and
                // the notifications change.
                if (StatusRoot is StatusNodeElement statusNode)
                {
                    // Updates an existing GUI.Online element in place; otherwise a new element is
                    // created at that path.
                    if(statusNode["GUI.Online"] is BoolStatusValueElement onlineStatus)
                    {
                        onlineStatus.Value = value == OnlineStateEnum.Online;
                    }
                    else
                    {
                        // Reads OnlineState, which already holds the new value assigned above.
                        var online = new BoolStatusValueElement("Online", default(ushort?), OnlineState == OnlineStateEnum.Online);
                        StatusNodeElement.SetElementByPath(statusNode, "GUI.Online", online);
                    }
                }

                RaisePropertyChanged("OnlineState");
                // State depends on OnlineState, so bindings to it are refreshed here along with
                // CurrentUser.
                RaisePropertyChanged(nameof(State));
                RaisePropertyChanged(nameof(CurrentUser));
                // Runs after the instance's own notifications, so subscribers see the updated
                // state.
                NotifyOnlineStateChanged();
            }
        }

        /// <summary>
        /// Interner 
        /// Status, dar im Offline Zustand, gegebenenfalls ein anderer Status vorhanden ist.
        /// </summary>
        [XmlIgnore]
        protected StateEnum InnerState
        {
            get
            {
                return innerState;
            }
            set
            {
                // Changes only what State returns while OnlineState is Online, but State is
                // re-raised in every case.
                innerState = value;
                RaisePropertyChanged(nameof(State));
                RaisePropertyChanged(nameof(InnerState));
            }
        }


        [XmlIgnore]
        public StateEnum State
        {
            get
            {
                // Only Online passes InnerState through; each offline or error value maps to a
                // fixed state. Example: OnlineState Offline gives Offline whatever InnerState
                // holds. A value not listed gives Unknown.
                switch (OnlineState)
                {
                    case OnlineStateEnum.OfflineDelete:
                        return StateEnum.Unknown;
                    case OnlineStateEnum.OfflineUpdateCow:
                        return StateEnum.DeviceKnown; // "Offline2" -> Update-Cow beim Anschalten
                    case OnlineStateEnum.Offline:
                        return StateEnum.Offline; // "Offline3" -> läuft nicht
                    case OnlineStateEnum.OfflineError:
                        return StateEnum.Error;
                    case OnlineStateEnum.OnlineError:
                        return StateEnum.OnlineError;
                    case OnlineStateEnum.Online:
                        return InnerState; // "Online" -> normaler Modus
                }
                return StateEnum.Unknown;
            }
        }

        public int StateCardinality
        {
            get
            {
                // A single state value per service.
                return 1;
            }
        }

        public virtual ConfigStateEnum ConfigState
        {
            get
            {
                return _configState;
            }
            set
            {
                // Stored before the tree update, so readers notified below see the new value.
                _configState = value;

                // CS Value in Enhanced Header Update
                if (StatusRoot is StatusNodeElement statusNode)
                {                    
                    // The CS value lives at this fixed path in the status tree. An existing
                    // numeric element is updated; otherwise a new one is inserted.
                    var csValue = statusNode["GUI.EnhancedHeader.PrimaryFields.CS.Value"] as NumericStatusValueElement;
                    if (csValue != null)
                    {
                        // The enum is written as its integer value, so the header shows the number
                        // rather than the name.
                        csValue.Value = (int)value;
                    }
                    else
                    {
                        var newCsValue = new NumericStatusValueElement("Value", default(ushort?), ((int)value), 3, 0);
                        StatusNodeElement.SetElementByPath(statusNode, "GUI.EnhancedHeader.PrimaryFields.CS.Value", newCsValue);
                    }
                }
                RaisePropertyChanged(nameof(ConfigState));
                // Headline1 and DisplayName are re-raised so that views combining the name with
                // the config state refresh.
                RaisePropertyChanged(nameof(Headline1));
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        public virtual IDeviceType DeviceType
        {
            get
            {
                // Null unless a subclass overrides it.
                return null;
            }
        }

        /// <summary>
        /// Displayed Device name, depend on new name or in offline on CS code
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // Also raises Headline1, which returns the same value.
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
                RaisePropertyChanged(nameof(Headline1));
            }
        }


        public object View
        {
            get
            {
                // CreateView is called at most once per instance unless it returns null, in which
                // case the next read calls it again.
                if(_view == null)
                {
                    _view = CreateView();
                }
                return _view;
            }
        }
        public object PreView { get { return null; } }

        public void Peak()
        {

        }

        public bool CanCreateVirtualClone()
        {
            return false;
        }

        /// <summary>
        /// Create virtual Device in Project : Not Supported
        /// </summary>
        /// <returns></returns>
        public IDevice CreateVirtualClone()
        {
            // Always null, matching CanCreateVirtualClone returning false. The Copy drag paths
            // therefore hand over null.
            return null;
        }

        public bool IsMarked
        {
            get
            {
                return false;
            }
        }
        #endregion


        #region IReportSource Members

        public event EventHandler SupportedReportTypeChanged;

        #endregion

        #region TreeNode Expand Property
        [XmlIgnore]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Plain UI state for the tree node. The field is not serialized.
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }
        #endregion

        #region Config
        /// <summary>
        /// Running Config of Kid
        /// </summary>
        [XmlIgnore]
        public virtual Tcfg RunningConfig
        {
            get
            {
                // The config is stored in the current project under _key, not in this object. The
                // direct cast throws if the project holds a config of another type.
                return (Tcfg)ProjectMgr.CurrentProject.GetRunningConfig(_key);
            }
            set
            {
                // The order is: store in the project, notify bindings, then tell the state machine
                // about the new config.
                ProjectMgr.CurrentProject.SetRunningConfig(_key, value);
                RaisePropertyChanged(nameof(RunningConfig));
                OnStateMachineEvent(new OnRunningConfigChangedEvent(value));
            }
        }

        /// <summary>
        /// Running Config of Kid as Generic Interface
        /// </summary>
        [XmlIgnore]
        public IDeviceConfig RunningConfigGen
        {
            get
            {
                return RunningConfig;
            }
            set
            {
                // A config that is not a Tcfg becomes null through the as cast, so assigning it
                // clears the running config.
                RunningConfig = value as Tcfg;
            }
        }

        public void SendConfig(IDeviceConfig config)
        {
            // The subclass transmits the config first. The state machine then hears about it only
            // after a delay.
            InnerSendConfig(config);

            // Example: a call at 12:00:00 queues OnConfigSendEvent for 12:00:05, using local time
            // from DateTime.Now.
            OnStateMachineEvent(
                    new DravaRia.StateMaschine.DelayEvent(
                        new OnConfigSendEvent(),
                        DateTime.Now.AddSeconds(5))
                );                      
        }

        /// <summary>
        /// Check if it is allowed to delete the configuration.
        /// </summary>
        /// <returns>Ture: User has confirmed.</returns>
        public virtual bool HasConfirmedDeleteConfiguration()
        {
            var dictionary = I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal");
            // Blocks on a modal Yes/No message built from the shared resource dictionary, with
            // delete-specific button labels.
            var result = MsgProvider.ShowModalMsg(dictionary["lblConfirm"] as string,
                                        dictionary["msgAreYouSureToDeleteConfig"],
                                        ButtonSetEnum.YesNo,
                                        ErrorLevelEnum.Info,
                                        new ButtonStrings("lblDeleteBtn", "lblDontDeleteBtn", null, null, I18nMgr)
                                );
            // Only an explicit Yes counts as confirmation; No and any other result return false.
            if (result == ResultEnum.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if it is allowed to reset device to factory default
        /// </summary>
        /// <returns></returns>
        public bool HasConfirmedResetDeviceToFactoryDefault()
        {
            // Fixed false: reset to factory default is never confirmed here.
            return false;
        }

        public void ResetDeviceToFactoryDefault()
        {
        }
        #endregion

        #region IItemManageable Members

        #region Access Rights
        /// <summary>
        /// Erlaubt es festzustellen, ob der eingeloggte Nutzer, der diese IKidSystem besitzt, den angefragten Nutzerrechte in diesem Kid besitzt oder nicht. Wird 
        /// z.B. für das Aktivieren einer Schaltfläche benötigt.
        /// </summary>
        /// <returns>True: Wenn der eingeloggte Nutzer die angefragten Recht besitzt, ansonsten false.</returns>
        public virtual bool IsUserAllowedToConfigure()
        {
            // A null System means no rights. Configure, delete and reset all require the same
            // WriteCards right.
            return System != null && System.HasUserRight(CommonDeviceInterface.Device.UserRights.WriteCards);
        }

        /// <summary>
        /// Erlaubt es festzustellen, ob der eingeloggte Nutzer, der diese IKidSystem besitzt, den angefragten Nutzerrechte in diesem Kid besitzt oder nicht. Wird 
        /// z.B. für das Aktivieren einer Schaltfläche benötigt.
        /// </summary>
        /// <returns>True: Wenn der eingeloggte Nutzer die angefragten Recht besitzt, ansonsten false.</returns>
        public virtual bool IsUserAllowedToDeleteConfiguration()
        {
            return System != null && System.HasUserRight(CommonDeviceInterface.Device.UserRights.WriteCards);
        }

        public virtual bool IsUserAllowedToReset()
        {
            return System != null && System.HasUserRight(CommonDeviceInterface.Device.UserRights.WriteCards);
        }

        public virtual bool IsUserAllowedToExecuteDynamicCommands(IEnumerable<ushort> cmdIds)
        {
            // Dynamic commands need the separate key-switch write right instead of WriteCards.
            return System != null && System.HasUserRight(CommonDeviceInterface.Device.UserRights.WriteCards_KeySwitch);
        }

        public bool IsUserAllowedToChangeFirmware()
        {
            // Firmware changes are never allowed for these services.
            return false;
        }
        #endregion
        #endregion

        #region IReportSource Members

        public virtual bool IsSupportedReportType<T>() where T : IReportSource
        {
            // True when T is a base of either report source type. Example: T = IReportSource fits
            // both and yields true.
            return (typeof(T).IsAssignableFrom(typeof(ConfigReportSource)) ||
                    typeof(T).IsAssignableFrom(typeof(StatusReportSource)));
        }

        public virtual T GetReportData<T>() where T : IReportSource
        {
            List<ReportItem> reportData = new List<ReportItem>();

            // Header items always come first, whichever report type is built.
            reportData.AddRange(GetHeaderData());

            //Is Config report requested?
            if (typeof(T).IsAssignableFrom(typeof(ConfigReportSource)))
            {
                // Branch order matters: any T that ConfigReportSource fits, such as IReportSource,
                // gets a config report even if the status type also fits.
                reportData.AddRange(GetConfigData());

                ConfigReportSource rs = new ConfigReportSource(reportData);
                rs.HeaderTitleKey = ReportHeaderTitleKey;
                rs.SubHeaderTitleKey = ReportSubHeaderTitleKey;

                // Boxed through object because a generic T cannot be cast directly from a concrete
                // class.
                return (T)(object)rs;
            }
            //Is Config report requested?
            else if (typeof(T).IsAssignableFrom(typeof(ConfigReportRelaySource)))
            {
                // Reached only when T does not also fit ConfigReportSource.
                reportData.AddRange(GetConfigData());

                ConfigReportRelaySource rs = new ConfigReportRelaySource(reportData);
                rs.HeaderTitleKey = ReportHeaderTitleKey;
                rs.SubHeaderTitleKey = ReportSubHeaderTitleKey;

                return (T)(object)rs;
            }
            //Is Status report requested?
            else if (typeof(T).IsAssignableFrom(typeof(StatusReportSource)))
            {
                // Status items are appended after the header, just as config items are in the
                // branches above.
                reportData.AddRange(GetStatusData());

                StatusReportSource rs = new StatusReportSource(reportData);
                rs.HeaderTitleKey = ReportHeaderTitleKey;
                rs.SubHeaderTitleKey = ReportSubHeaderTitleKey;

                return (T)(object)rs;
            }

            // An unsupported T returns default(T), which is null for reference types.
            return default(T);
        }

        protected virtual string ReportHeaderTitleKey
        {
            get
            {
                // Shared by all three report types unless overridden.
                return "lblHeaderConfigReport";
            }
        }

        protected virtual string ReportSubHeaderTitleKey
        {
            get
            {
                return "";
            }
        }

        protected virtual List<ReportItem> GetConfigData()
        {
            List<ReportItem> dataList = new List<ReportItem>();

            //Add config items
            if (RunningConfigGen != null)
            {
                try
                {
                    // The profile is built from the generic running config and given this service
                    // as editor context before its report items are read.
                    var profile = ConfigProfileManager.CreateProfileFromConfig(RunningConfigGen);
                    profile.EditorDeviceContext = this;
                    dataList.AddRange(profile.GetReportItems(0));
                }
                catch (Exception ex)
                {
                    // Failures are logged, and an empty config list is returned, so the report is
                    // still produced with only its other rows.
                    Log.Error(ex, ex);
                }
            }

            return dataList;
        }

        protected virtual List<ReportItem> GetHeaderData()
        {
            // Empty by default; subclasses add header rows here.
            return new List<ReportItem>();
        }

        protected virtual List<ReportItem> GetStatusData()
        {
            List<ReportItem> reportData = new List<ReportItem>();

            I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal");

            return reportData;
        }

        private void RaiseSupportedReportTypeChangedEvent()
        {
            // Raised with this as sender and null args, only when someone has subscribed.
            if (SupportedReportTypeChanged != null)
            {
                SupportedReportTypeChanged(this, null);
            }
        }
        #endregion

        #region IPasteable
        public object Copy()
        {
            // Returns a clone of the running config, or null when there is none.
            return RunningConfigGen?.Clone();
        }

        public bool AcceptsObject(object obj)
        {
            if (obj is IDeviceConfig config)
            {
                // The || short-circuits, so Transfer runs only when the config is not accepted as
                // given.
                return AcceptsConfig(config) ||
                    AcceptsConfig(ConfigProfileManager.Transfer(config, this));
            }
            return false;
        }

        public void Paste(object obj)
        {
            if (obj is IDeviceConfig config)
            {
                if (AcceptsConfig(config))
                {
                    // Pasting goes through ConfigEditor rather than assigning RunningConfig
                    // directly.
                    ConfigEditor.PastConfig(this, config);
                    return;
                }

                // Tried only after a direct rejection. If the transferred config is still
                // rejected, nothing happens.
                config = ConfigProfileManager.Transfer(config, this);
                if (AcceptsConfig(config))
                {
                    ConfigEditor.PastConfig(this, config);
                }
            }
        }
        #endregion

        #region IDragable
        public DragDropEffects DragSupport
        {
            get
            {
                // Only virtual devices may be moved; real ones offer copy and link only.
                if (Key.IsVirtual)
                {
                    return DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;
                }
                return DragDropEffects.Copy | DragDropEffects.Link;
            }
        }

        public Type DragType
        {
            get
            {
                return GetType();
            }
        }

        public object GetDragObject(DragDropEffects effects)
        {
            if (Key.IsVirtual)
            {
                // Each effect is matched exactly, so a combined flags value falls through to null.
                switch (effects)
                {
                    case DragDropEffects.Copy:
                        return CreateVirtualClone();
                    case DragDropEffects.Move:
                        // Move detaches this device from its parent in the current project before
                        // handing itself over.
                        ProjectMgr.CurrentProject.GetParent(this).RemoveDevice(this);
                        return this;
                    case DragDropEffects.Link:
                        return this;
                }
            }
            else
            {
                // A non-virtual device returns null for Move or any effect other than Link and
                // Copy.
                switch (effects)
                {
                    case DragDropEffects.Link:
                        return this;
                    case DragDropEffects.Copy:
                        return CreateVirtualClone();
                }
            }
            return null;
        }

        public object GetDragObjectPreview(DragDropEffects effects)
        {
            // The preview is always the service itself, whatever the effect.
            return this;
        }
        #endregion

        #region IDropable

        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            //Config von einem anderen KID auf den KID ziehen
            if (GetType().IsAssignableFrom(dropType))
            {
                // A service of this runtime type or a derived one accepts only a link drop.
                return ((effects & DragDropEffects.Link) == DragDropEffects.Link);
            }
            if (typeof(IConfigurableDevice).IsAssignableFrom(dropType))
            {
                var device = dropObjPreview as IConfigurableDevice;
                if (device != null)
                {
                    // A device is never accepted as a drop onto itself.
                    if (!device.Key.Equals(Key))
                    {
                        if (device.RunningConfigGen != null)
                        {
                            // The check works on a clone, so the source device's config is left
                            // untouched by Transfer.
                            var copiedConfig = device.RunningConfigGen.Clone();
                            if (AcceptsConfig(copiedConfig))
                            {
                                // Even a compatible config is accepted only when the drop includes
                                // the Link effect.
                                return (effects & DragDropEffects.Link) == DragDropEffects.Link;
                            }
                            copiedConfig = ConfigProfileManager.Transfer(copiedConfig, this);
                            if (AcceptsConfig(copiedConfig))
                            {
                                return (effects & DragDropEffects.Link) == DragDropEffects.Link;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public void Drop(object dropObj)
        {
            var resourceDict = I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal");
            var device = dropObj as IConfigurableDevice;
            if (device != null)
            {
                if (!device.Key.Equals(Key))
                {
                    if (device.RunningConfigGen != null)
                    {
                        // Same two-step acceptance as AcceptsDrop, applied to a fresh clone of the
                        // dropped device's config.
                        var copiedConfig = device.RunningConfigGen.Clone();
                        if (AcceptsConfig(copiedConfig))
                        {
                            ConfigEditor.PastConfig(this, copiedConfig);
                            return;
                        }
                        copiedConfig = ConfigProfileManager.Transfer(copiedConfig, this);
                        if (AcceptsConfig(copiedConfig))
                        {
                            ConfigEditor.PastConfig(this, copiedConfig);
                            return;
                        }
                    }
                }
            }
        }
        #endregion

        #region ILoggedInUser base System
        public IUserInfo CurrentUser
        {
            get
            {
                // Requires System to implement ILoggedInUser; otherwise the cast throws.
                return ((ILoggedInUser)System).CurrentUser;
            }
        }

        protected virtual void UpdateEnabledStateOfButtons()
        {

        }

        public void OnCurrentUserRightsChanged()
        {
            UpdateEnabledStateOfButtons();
            // Raises OnlineState so that bindings depending on user rights re-read their values.
            RaisePropertyChanged(nameof(OnlineState));
        }
        #endregion

        #region ICleanUp
        public void CleanUp()
        {
            // Tears down the data exchange protocol and disposes the state machine. Setting it to
            // null makes later OnStateMachineEvent calls no-ops.
            _enhancedDataExechange?.CleanUp();
            stateMaschine?.Dispose();
            stateMaschine = null;

            // Resolves the navigation manager directly from ServiceLocator rather than through the
            // lazy field.
            ServiceLocator.Current.GetInstance<INavigationManager>().RemoveFromHistory(_view);
        }
        #endregion
    }
}
