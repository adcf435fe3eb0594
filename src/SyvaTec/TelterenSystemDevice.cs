/*
 * Acts as the view model and device container for one system made of racks and extension modules,
 * tying its connection, state and user rights into the UI. Connecting flows from a com interface
 * to the socket of card (0, 1), and that socket is pushed into the data exchange, notification and
 * command execution services. Socket changes, notifications and key or version changes become
 * state machine events, while the State and ConfigState of racks and extensions are merged into a
 * worst-case value for display. The same object also writes its racks to XML and reads them back,
 * supplies ribbon, drag and drop and clipboard behaviour, and builds an inventory report. The
 * constructor must resolve services and create the state machine before the commands, and CleanUp
 * tears everything down again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.Device;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using GarnoTor;
using GarnoTor.TelterenProtocol.EnhancedCommandExecutionProtocol;
using RalveZo;
using SyvaTec.StateMachine;
using SyvaTec.StateMachine.Events;
using SeldaRen.Views;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterface.IPConnect;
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
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;
using CommonUIInterfaces.UiMessages;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyBaseInterface.WendyRack;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using IxveRa;
using CommonAdministrativeInterface.Reporting;
using TelterenDeviceStatusWatcher = SeldaRen.WendyDeviceStatusWatcher;

namespace SyvaTec
{
    /// <summary>
    /// Many of the interfaces below are met by small forwarding members, while the connection, the
    /// state aggregation and the rack list hold most of the logic.
    /// </summary>
    public class TelterenSystemDevice : BindableBase, IWendySystem, IDevice, INotifyPropertyChanged,
        IDeviceContainer, ICleanUp, IAuthentication, ILoggedInUser, ISystemDeviceType, INavigationNode, IMainRegionViewModel, IDeleteItem, IDeviceFunctions, IXmlSerializable, IConnectableDevice, ISystemUpdateableDevice, IAdditionalRibbonItems, IStatusRoot, IDropable, IDragable, IClipboard, IClipboardSource, IClipboardTarget, IReportable
    {
        /// <summary>
        /// A single logger is shared by every instance, named after the declaring type.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Kept so CleanUp can dispose the developer mode subscription made in the constructor.
        /// </summary>
        readonly Prism.Events.SubscriptionToken devModeChangeSubscription;

        /// <summary>
        /// Every IPDeviceConnector registered with the service locator; ConnectTo and Connect try
        /// them in the order returned and use the first one that can handle an address and
        /// succeeds.
        /// </summary>
        private IEnumerable<IPDeviceConnector> connectors;
        private Ii18nManager _i18nManager;
        private IEnhancedDataExechange _enhancedDataExechange;
        private IEnhancedNotification _enhancedNotification;
        private IEnhancedCommandExecution _enhancedCommandExecution;
        private IProjectManager _projectMgr;
        private IStateMachine _stateMachine;
        private IUiTimer _uiTimer;
        private ResourceDictionary _globalResources;
        private ResourceDictionary _Strings;
        private IBusyIndicator _BusyIndicator;
        private IMsgProvider _MsgProvider;

        /// <summary>
        /// Excluded from XML; nothing shown in this class reads or fills this list.
        /// </summary>
        [XmlIgnore] public List<AbstractBlock> RackInfo { get; } = new List<AbstractBlock>();

        /// <summary>
        /// The top-level devices of the system, which AddDevice only fills with IWendyRack
        /// instances; Devices is a read-only wrapper around this same collection.
        /// </summary>
        [XmlIgnore] public ObservableCollection<IDevice> Racks { get; } = new ObservableCollection<IDevice>();

        public DateTime SearchForActiveConnectionSince = DateTime.MinValue;
        /// <summary>
        /// Extension modules whose State and ConfigState are merged into the system's, and which
        /// take part in UpdateData, cloning and CleanUp.
        /// </summary>
        readonly ObservableCollection<IWendySystemExtension> _systemExtensions = new ObservableCollection<IWendySystemExtension>();
        /// <summary>
        /// One status watcher per WendyBaseDevice in the tree, rebuilt by UpdateWatchList whenever
        /// the device list changes.
        /// </summary>
        readonly ObservableCollection<TelterenDeviceStatusWatcher> watcher = new ObservableCollection<TelterenDeviceStatusWatcher>();

        /// <summary>
        /// The order of steps matters: collection handlers come first so later additions are
        /// tracked, and services and the state machine come before the commands and the Devices
        /// wrapper.
        /// </summary>
        public TelterenSystemDevice()
        {
            // Weak event managers are used so these subscriptions do not keep the collections'
            // listeners alive; both collections feed the same handler that watches child State and
            // ConfigState.
            CollectionChangedEventManager.AddHandler(Racks, SubSystem_CollectionChanged);
            CollectionChangedEventManager.AddHandler(SystemExtensions, SubSystem_CollectionChanged);

            // Must run before anything that touches StateMachine, EnhancedDataExechange or the
            // connectors, because it fills those fields.
            InitUsefullServices();
            InitDeleteItem();
            InitConnectableDevice();

            // Wraps Racks rather than copying it, so Devices reflects every later AddDevice or
            // RemoveDevice.
            Devices = new ReadOnlyObservableCollection<IDevice>(Racks);

            // The i18n manager writes the localized "lblATGSystemCP" text into DefaultDisplayName,
            // whose setter is otherwise private.
            I18nManager.RegisterPropertyUpdate(this, "SyvaTec", "lblATGSystemCP", x => x.DefaultDisplayName);

            // A true value of the status element maps to Unlocked and false to Locked; updates
            // arrive only once a StatusRoot has been assigned to the observer.
            StatusRootObserver.RegisterForStatusRootUpdates<GenericUIModule.ViewModels.BoolStatusValueElement, bool>("Helper.SystemProgramStateUnlocked",
                x => { CurrentSystemProgramState = x ? SystemProgramState.Unlocked : SystemProgramState.Locked; });

            // Developer mode can switch at runtime, and DevModeActive gates the copying of whole
            // systems by drag and drop.
            devModeChangeSubscription = ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>()
                .GetEvent<CommonUIInterface.AppHandling.DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);
        }

        /// <summary>
        /// Stores the new developer mode flag, which later drag and drop checks read.
        /// </summary>
        private void OnDeveloperModeChanged(bool active)
        {
            DevModeActive = active;
            AcceptsDrop(null, null, DragDropEffects.None);
        }

        /// <summary>
        /// The finalizer only runs when CleanUp was never called, because CleanUp suppresses
        /// finalization.
        /// </summary>
        ~TelterenSystemDevice()
        {
            CleanUp();
        }

        private string _defaultDisplayName;

        /// <summary>
        /// Set only through the i18n registration; DisplayName and Headline1 both derive from it,
        /// so all three change notifications are raised.
        /// </summary>
        public string DefaultDisplayName
        {
            get { return _defaultDisplayName; }
            private set
            {
                _defaultDisplayName = value;
                RaisePropertyChanged("DefaultDisplayName");
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("Headline1");
            }
        }

        private string _userDisplayName;

        /// <summary>
        /// An optional name chosen by the user that takes precedence over the localized default in
        /// DisplayName.
        /// </summary>
        public string UserDisplayName
        {
            get { return _userDisplayName; }
            set
            {
                _userDisplayName = value;
                RaisePropertyChanged("UserDisplayName");
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("Headline1");
            }
        }

        private VersionInfo _interfaceVersion;

        /// <summary>
        /// Sets the graph interface version.
        /// </summary>
        /// <value>The graph interface version.</value>
        public VersionInfo InterfaceVersion
        {
            get { return _interfaceVersion; }
            // The setter compares all four parts rather than references, so assigning an equal
            // version again raises no event.
            set
            {
                // A first assignment always counts as a change, because the stored version is
                // still null.
                if (_interfaceVersion == null || _interfaceVersion.Major != value.Major || _interfaceVersion.Minor != value.Minor || _interfaceVersion.Build != value.Build ||
                     _interfaceVersion.Revision != value.Revision)
                {
                    _interfaceVersion = value;
                    StateMachine.OnStateMachineEvent(new InterfaceVersionChangedEvt());
                    // The ribbon items are built lazily only once a version exists, so their
                    // binding must re-read them.
                    RaisePropertyChanged("AdditionalRibbonItems");
                }
            }
        }

        /// <summary>
        /// Falls back to the localized default when the user has set no name.
        /// </summary>
        [XmlIgnore]
        public string DisplayName => UserDisplayName ?? DefaultDisplayName;

        /// <summary>
        /// Attaches State and ConfigState listeners to added items and detaches them from removed
        /// ones; only Add and Remove actions are handled here.
        /// </summary>
        private void SubSystem_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems.OfType<INotifyPropertyChanged>())
                {
                    PropertyChangedEventManager.AddHandler(item, SubSystem_StatePropertyChanged, "State");
                    PropertyChangedEventManager.AddHandler(item, SubSystem_ConfigStatePropertyChanged, "ConfigState");
                }
            }

            // Items that do not implement INotifyPropertyChanged are skipped by OfType in both
            // branches.
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems.OfType<INotifyPropertyChanged>())
                {
                    PropertyChangedEventManager.RemoveHandler(item, SubSystem_StatePropertyChanged, "State");
                    PropertyChangedEventManager.RemoveHandler(item, SubSystem_ConfigStatePropertyChanged, "ConfigState");
                }
            }
        }

        /// <summary>
        /// Re-raises State so bindings fetch a fresh aggregate whenever any child's State changes.
        /// </summary>
        private void SubSystem_StatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("State");
        }

        /// <summary>
        /// Re-raises ConfigState so bindings fetch a fresh aggregate whenever any child's
        /// ConfigState changes.
        /// </summary>
        private void SubSystem_ConfigStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ConfigState");
        }

        /// <summary>
        /// Periodic refresh entry point that does nothing while no user is logged in on the socket,
        /// which includes the case of no socket at all.
        /// </summary>
        public void UpdateData(DateTime timestamp)
        {
            if (CurrentUser != null)
            {
                // The state machine is told first, then each extension updates in parallel on a
                // snapshot taken by ToList, so changes to SystemExtensions during the loop do not
                // disturb it.
                StateMachine.OnStateMachineEvent(new OnUpdateRequestedEvent(timestamp));
                // Parallel update for other systems
                Parallel.ForEach(SystemExtensions.ToList(), ext => ext.UpdateData(timestamp));
            }
        }

        #region stuff from the original super system

        // some usefull services
        private void InitUsefullServices()
        {
            // Every service is resolved once here; UiTimer, BusyIndicator, MsgProvider and the
            // resources are instead resolved lazily on first use.
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            _enhancedDataExechange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
            _enhancedNotification = ServiceLocator.Current.GetInstance<IEnhancedNotification>();
            // These notification handlers stay attached for the object's lifetime; every one of
            // them forwards into the state machine, the current user or a reconnect.
            _enhancedNotification.BlockChanged += EnhancedNotification_BlockChanged;
            _enhancedNotification.BlockRemoved += EnhancedNotification_BlockRemoved;
            _enhancedNotification.OnChangeIpEvent += EnhancedNotification_OnChangeIpEvent;
            _enhancedNotification.OnUserRightsChanged += EnhancedNotification_OnUserRightsChanged;
            // The command execution field is resolved through ITelterenCommandExecution, but it is
            // exposed as the more general IEnhancedCommandExecution.
            _enhancedCommandExecution = ServiceLocator.Current.GetInstance<ITelterenCommandExecution>();
            _projectMgr = ServiceLocator.Current.GetInstance<IProjectManager>();

            IStateMachineFactory stateMachinefactory = ServiceLocator.Current.GetInstance<IStateMachineFactory>();
            // The state machine starts in InitialState with this object as its context, gets a
            // lambda that yields a new CheckVersionState, and is named "TelterenSystem".
            _stateMachine = stateMachinefactory.CreateStateMaschine(new InitialState(), this, x => { return new CheckVersionState(); }, () => { return "TelterenSystem"; });

            // Taken once here, so connectors registered later are not seen by ConnectTo or
            // Connect.
            connectors = ServiceLocator.Current.GetAllInstances<IPDeviceConnector>();
        }

        /// <summary>
        /// Applies the new rights bitmask to the logged-in user; when no one is logged in it does
        /// nothing.
        /// </summary>
        private void EnhancedNotification_OnUserRightsChanged(object sender, UserRightsChangeEvent e)
        {
            CurrentUser?.UpdateRights(e.UserRightsBitmask);
        }

        /// <summary>
        /// FRID1023944: If the IP of the controller changes, connect to the new address automatically after a delay.
        /// </summary>
        private void EnhancedNotification_OnChangeIpEvent(object sender, ChangeIpEvent e)
        {
            // Skipped while connected through the IsConnectedViaFtdi path, so only network
            // connections follow a controller's IP change.
            if (!IsConnectedViaFtdi())
            {
                // Builds an atg URI from the IP in the event and its MachineStudioPort, with the
                // IP turned into text by IPHelper.
                var addr = new Uri(string.Format("atg://{0}:{1}", DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToString(e.Ip), e.MachineStudioPort));
                // The reconnect is deferred through the UI timer with a timeout value of 15, not
                // run at once.
                UiTimer.AddTimeOut(15, () =>
                {
                    ConnectTo(addr);
                });
            }
        }

        /// <summary>
        /// Try to connect to a given address.
        /// </summary>
        private void ConnectTo(Uri addr)
        {
            // The first connector that accepts the address and connects without a physical layer
            // exception wins; a failing connector is logged and the next one is tried.
            foreach (var connector in connectors)
            {
                if (connector.CanConnect(addr))
                {
                    try
                    {
                        // Any other exception type is not caught here and leaves the method.
                        connector.ConnectTo(addr, null, false);
                        return;
                    }
                    catch (AtgPhysicalLayerConnectionException e)
                    {
                        Log.Error(e, e);
                    }
                }
            }
        }

        /// <summary>
        /// Both identifiers from the event are narrowed to byte before they reach the state machine
        /// event.
        /// </summary>
        private void EnhancedNotification_BlockRemoved(object sender, BlockRemovedEventArgs e)
        {
            StateMachine.OnStateMachineEvent(new OnBlockRemovedEvent((byte)e.Component, (byte)e.Index));
        }

        /// <summary>
        /// Passes the changed block unchanged into the state machine.
        /// </summary>
        private void EnhancedNotification_BlockChanged(object sender, AbstractBlock e)
        {
            StateMachine.OnStateMachineEvent(new OnBlockChangedEvent(e));
        }

        [XmlIgnore]
        protected Ii18nManager I18nManager => _i18nManager;

        [XmlIgnore]
        public IEnhancedDataExechange EnhancedDataExechange => _enhancedDataExechange;

        [XmlIgnore]
        public IEnhancedNotification EnhancedNotification => _enhancedNotification;

        [XmlIgnore]
        public IEnhancedCommandExecution EnhancedCommandExecution => _enhancedCommandExecution;

        [XmlIgnore]
        public IProjectManager ProjectMgr => _projectMgr;

        [XmlIgnore]
        protected IStateMachine StateMachine => _stateMachine;

        /// <summary>
        /// The timer service is resolved on first access and then reused.
        /// </summary>
        [XmlIgnore]
        public IUiTimer UiTimer => _uiTimer ?? (_uiTimer = ServiceLocator.Current.GetInstance<IUiTimer>());

        /// <summary>
        /// Created on first access and kept for the lifetime of the object.
        /// </summary>
        protected ResourceDictionary GlobalResources
        {
            get { return _globalResources ?? (_globalResources = new GlobalResourceDictionary()); }
        }

        protected ResourceDictionary Strings
        {
            // Bound to the "SyvaTec" module, so lookups such as Strings["lblSetTime"] read that
            // module's localized texts.
            get { return _Strings ?? (_Strings = new I18NResourceDictionary() { ModuleId = "SyvaTec" }); }
        }

        protected IBusyIndicator BusyIndicator =>
            _BusyIndicator ?? (_BusyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>());

        protected IMsgProvider MsgProvider =>
            _MsgProvider ?? (_MsgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>());
        #endregion

        #region stuff form the original graph

        /// <summary>
        /// Authentication goes through the current Socket, so this call needs a connection to have
        /// set one.
        /// </summary>
        public AuthenticationAttemptResult DoAuthentication(ICredentials credentials = null)
        {
            return Socket.ForceAuthentication(credentials);
        }

        private bool _isMaintenanceMode;

        /// <summary>
        /// Plain flag with change notification; nothing else in this class reads it.
        /// </summary>
        public bool IsMaintenanceMode
        {
            get
            {
                return _isMaintenanceMode;
            }
            set
            {
                _isMaintenanceMode = value;
                RaisePropertyChanged("IsMaintenanceMode");
            }
        }

        /// <summary>
        /// Gets the com cards with active state.
        /// </summary>
        /// <returns>List of com cards and their active state for current slave/master</returns>
        public IEnumerable<Tuple<WendyBaseDevice, bool>> GetComCardsWithActiveState()
        {
            // Only devices of the closed generic type WendyBaseDevice<AbstractServiceConfig> in
            // the whole tree count as com cards here.
            IEnumerable<WendyBaseDevice<AbstractServiceConfig>> comCards = GetAllDevice().OfType<WendyBaseDevice<AbstractServiceConfig>>();
            List<Tuple<WendyBaseDevice, bool>> res = new List<Tuple<WendyBaseDevice, bool>>();

            // One try surrounds the whole loop, so an exception from one card stops the loop and
            // returns the cards gathered so far; with three cards and a failure on the second, the
            // list holds only the first.
            try
            {
                foreach (var comCard in comCards)
                {
                    // Each card's status block is read through that card's own data exchange, not
                    // through the system's.
                    AbstractBlock statusBlock = ((WendyBaseDevice)comCard).EnhancedDataExechange.GetBlock(4, 1);
                    ComCardProStatusConst statusConst = new ComCardProStatusConst();
                    ComCardProStatus status = statusBlock as ComCardProStatus;
                    // The flag test masks Statusflags with RS485_BUS_ACTIVE and compares the
                    // result to the mask, so other set bits do not matter; a missing or mistyped
                    // block counts as inactive.
                    bool useThisCard = status != null && (status.Statusflags & statusConst.RS485_BUS_ACTIVE) == statusConst.RS485_BUS_ACTIVE; // Active card has an active bus
                    res.Add(new Tuple<WendyBaseDevice, bool>(comCard, useThisCard));
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e);
            }

            return res;
        }

        /// <summary>
        /// Unknown is returned when the aggregation throws, for example when a collection changes
        /// during enumeration.
        /// </summary>
        [XmlIgnore]
        public ConfigStateEnum ConfigState
        {
            get
            {
                // aggregate the config state
                try
                {
                    // The racks' config states and the extensions' config states are joined and
                    // the worst of them is returned.
                    IEnumerable<ConfigStateEnum> configStates = Devices.Select(x => x.ConfigState);
                    IEnumerable<ConfigStateEnum> extensionConfigStates = SystemExtensions.Select(x => x.ConfigState);
                    return GenericUIModule.UiStateAggregator.GetWorstState(configStates.Concat(extensionConfigStates));
                }
                catch
                {
                    // ignored
                }

                return ConfigStateEnum.Unknown;
            }
        }

        /// <summary>
        /// Created lazily the first time DeviceType is read and then reused.
        /// </summary>
        private IDeviceType _deviceType;

        [XmlIgnore]
        public IDeviceType DeviceType
        {
            get
            {
                if (_deviceType == null)
                {
                    _deviceType = new GarnoTor.TelterenDeviceType.TelterenSystemType();
                }

                return _deviceType;
            }
        }

        private VirtualDeviceKey _key4Xml;

        /// <summary>
        /// Serialized in XML, unlike Key, which is a read-only view of the same value.
        /// </summary>
        public VirtualDeviceKey Key4Xml
        {
            get => _key4Xml;
            set
            {
                // Raises "Key" rather than "Key4Xml" because bindings use the Key property.
                _key4Xml = value;
                RaisePropertyChanged("Key");
                // The state machine is told about every key assignment, including the one made by
                // ReadXml and by the cloning code.
                StateMachine.OnStateMachineEvent(new OnKeyAssignEvent(value));
            }
        }

        /// <summary>
        /// Many checks in this class depend on Key.IsVirtual, and they all need a key to be set, by
        /// ReadXml or by the code that creates the system.
        /// </summary>
        [XmlIgnore]
        public IDeviceKey Key => Key4Xml;

        private OnlineStateEnum _onlineState;

        /// <summary>
        /// Excluded from XML; the value is set from outside this class.
        /// </summary>
        [XmlIgnore]
        public OnlineStateEnum OnlineState
        {
            get => _onlineState;
            set
            {
                _onlineState = value;
                RaisePropertyChanged("OnlineState");
                RaisePropertyChanged("State");
                // Also re-raises State, which is derived from OnlineState, and refreshes all four
                // command buttons on the GUI thread.
                UpdateEnabledStateOfButtons();
            }
        }

        object _preView;

        /// <summary>
        /// The preview view is created without a DataContext, unlike the main view.
        /// </summary>
        private object CreatePreView()
        {
            return new WendySystemDeviceView();
        }

        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        [XmlIgnore]
        public object PreView
        {
            get
            {
                if (_preView == null)
                {
                    _preView = CreatePreView();
                }

                return _preView;
            }
        }

        /// <summary>
        /// The worst State among racks and extensions; it is consulted only while OnlineState is
        /// Online.
        /// </summary>
        [XmlIgnore]
        protected StateEnum InnerState
        {
            get
            {
                // aggregate the state
                try
                {
                    IEnumerable<StateEnum> states = Devices.Select(x => x.State);
                    IEnumerable<StateEnum> extensionstates = SystemExtensions.Select(x => x.State);
                    // Unknown is returned below whenever the aggregation throws.
                    return GenericUIModule.UiStateAggregator.GetWorstState(states.Concat(extensionstates));
                }
                catch
                {
                    // ignored
                }

                return StateEnum.Unknown;
            }
        }

        /// <summary>
        /// Maps connection state first: Connecting gives Unknown, Offline and Disconnected give
        /// Offline, Maintenance gives OnlineNeedsMaintenance, and only Online looks at the
        /// children.
        /// </summary>
        [XmlIgnore]
        public StateEnum State
        {
            get
            {
                switch (OnlineState)
                {
                    case OnlineStateEnum.Connecting:
                        return StateEnum.Unknown;

                    case OnlineStateEnum.Offline:
                        return StateEnum.Offline;

                    case OnlineStateEnum.Disconnected:
                        return StateEnum.Offline;

                    case OnlineStateEnum.Maintenance:
                        return StateEnum.OnlineNeedsMaintenance;

                    // While online, the system's state is the worst state among its children; for
                    // example, one rack in an error state makes the whole system show that state.
                    case OnlineStateEnum.Online:
                        return InnerState;

                    default:
                        return StateEnum.Unknown;
                }
            }
        }

        /// <summary>
        /// Always zero for this system.
        /// </summary>
        [XmlIgnore]
        public int StateCardinality => 0;

        /// <summary>
        /// The main view binds to this object directly.
        /// </summary>
        private object CreateView()
        {
            return new WendySystemDeviceView() { DataContext = this };
        }

        object _view;

        /// <summary>
        /// Created on first access; the same instance is later removed from navigation history by
        /// CleanUp.
        /// </summary>
        [XmlIgnore]
        public object View
        {
            get
            {
                if (_view == null)
                {
                    _view = CreateView();
                }

                return _view;
            }
        }

        /// <summary>
        /// Always allows cloning, so Copy and every drag except a virtual Move produce a clone.
        /// </summary>
        public bool CanCreateVirtualClone()
        {
            return true;
        }

        /// <summary>
        /// Returns a new virtual system that carries the same four-part interface version and a
        /// virtual clone of every rack that allows cloning; racks that refuse are left out.
        /// </summary>
        public IDevice CreateVirtualClone()
        {
            // The rack and status part are both systemextentions
            // The rack is handled through the Racks collection in the super system
            VirtualDeviceKey key4XmlVirtual = new VirtualDeviceKey() { IsVirtual = true };
            TelterenSystemDevice result = new TelterenSystemDevice() { Key4Xml = key4XmlVirtual, InterfaceVersion = new VersionInfo() { Major = InterfaceVersion.Major, Minor = InterfaceVersion.Minor, Build = InterfaceVersion.Build, Revision = InterfaceVersion.Revision } };

            foreach (IWendySystemExtension extension in SystemExtensions)
            {
                if (extension.CanCreateVirtualClone(result))
                {
                    extension.CreateVirtualClone(result);
                }
            }
            result.CleanUp();

            result = new TelterenSystemDevice() { Key4Xml = key4XmlVirtual, InterfaceVersion = new VersionInfo() { Major = InterfaceVersion.Major, Minor = InterfaceVersion.Minor, Build = InterfaceVersion.Build, Revision = InterfaceVersion.Revision } };
            // AddDevice gives each cloned virtual rack the lowest free rack number in the clone
            // and ignores anything that is not an IWendyRack.
            foreach (IDevice subsystem in Devices)
            {
                if (subsystem.CanCreateVirtualClone())
                {
                    IDevice subClone = subsystem.CreateVirtualClone();
                    result.AddDevice(subClone);
                }
            }

            return result;
        }

        public void Peak()
        {
        }

        /// <summary>
        /// The firmware change check depends only on the FirmwareUpdates_KeySwitch right of the
        /// logged-in user.
        /// </summary>
        public bool IsUserAllowedToChangeFirmware()
        {
            return HasUserRight(UserRights.FirmwareUpdates_KeySwitch);
        }

        #endregion

        IAtgComInterface _atgComInterface;

        /// <summary>
        /// Replacing the com interface detaches and disconnects the old one before the new one is
        /// wired in.
        /// </summary>
        [XmlIgnore]
        IAtgComInterface AtgComInterface
        {
            get { return _atgComInterface; }
            set
            {
                // The debug log lines are built only when debug logging is on, since they read
                // connection details.
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("> Setting AtgComInterface: {0} {1}", value?.ConnectionName, value?.PhysicalLayer.ConnectionQuality);
                }

                if (_atgComInterface != null)
                {
                    // Unsubscribing first keeps a late connection event on the old interface from
                    // resetting Socket.
                    _atgComInterface.OnConnectionEstablished -= AtgComInterface_OnConnectionEstablished;
                    _atgComInterface.Disconnect();
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("Removed old AtgComInterface: {0} {1}", _atgComInterface.ConnectionName, _atgComInterface.PhysicalLayer.ConnectionQuality);
                    }
                }

                // After the new interface is stored, setting null leaves Socket unchanged here;
                // Disconnect clears Socket itself.
                _atgComInterface = value;
                if (_atgComInterface != null)
                {
                    _atgComInterface.OnConnectionEstablished += AtgComInterface_OnConnectionEstablished;
                    // The interface calls CheckComPartner to vet the controller it talks to, using
                    // the same key and version rules as Connect.
                    _atgComInterface.VerifyCommunicationPartner = CheckComPartner;
                    // Uses card (0, 1), the config card, as the system socket; the Socket setter
                    // then fires the connection event.
                    Socket = AtgComInterface.GetCardConnection(0, 1);
                }
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("< Setting AtgComInterface: {0} {1}", value?.ConnectionName, value?.PhysicalLayer.ConnectionQuality);
                }
            }
        }

        /// <summary>
        /// Gets the card connection. Might return null.
        /// </summary>
        /// <returns>The card connection.</returns>
        public IAtgSocket GetCardConnection(byte rackNo, byte slotNo)
        {
            // Returns null while no com interface is set.
            if (_atgComInterface != null)
            {
                return _atgComInterface.GetCardConnection(rackNo, slotNo);
            }

            return null;
        }

        /// <summary>
        /// Rack and slot of the active card; both must hold a value for GetActiveConnection to
        /// return a socket.
        /// </summary>
        byte? _activeCCRackNo;
        byte? _activeCCSlotNo;

        IAtgSocket _activeConnectionSocket;

        /// <summary>
        /// Unlike Socket, this socket fires a state machine event only when it becomes null.
        /// </summary>
        [XmlIgnore]
        IAtgSocket ActiveConnectionSocket
        {
            get { return _activeConnectionSocket; }
            set
            {
                // The ConnectionLost handler moves from the old socket to the new one, so only the
                // current active socket can clear itself.
                if (_activeConnectionSocket != null)
                {
                    _activeConnectionSocket.ConnectionLost -= ActiveConnectionSocket_ConnectionLost;
                }

                _activeConnectionSocket = value;

                if (_activeConnectionSocket != null)
                {
                    _activeConnectionSocket.ConnectionLost += ActiveConnectionSocket_ConnectionLost;
                }

                // Clearing also forgets the rack and slot, so a later GetActiveConnection returns
                // null until SetActiveConnection is called again.
                if (_activeConnectionSocket == null)
                {
                    _activeCCRackNo = null;
                    _activeCCSlotNo = null;
                    StateMachine.OnStateMachineEvent(new ActiveConnectionChangedEvt());
                }
            }
        }

        /// <summary>
        /// A lost active connection clears the socket, which in turn raises
        /// ActiveConnectionChangedEvt.
        /// </summary>
        private void ActiveConnectionSocket_ConnectionLost(object sender, Exception ex)
        {
            ActiveConnectionSocket = null;
        }

        /// <summary>
        /// Passing null for either number, or calling this without a com interface, ends with a
        /// null socket and so raises ActiveConnectionChangedEvt.
        /// </summary>
        public void SetActiveConnection(byte? rackNo, byte? slotNo)
        {
            _activeCCRackNo = rackNo;
            _activeCCSlotNo = slotNo;
            ActiveConnectionSocket = GetActiveConnection();
        }

        /// <summary>
        /// Returns null unless a com interface exists and both rack and slot are set.
        /// </summary>
        public IAtgSocket GetActiveConnection()
        {
            if (_atgComInterface != null && _activeCCRackNo.HasValue && _activeCCSlotNo.HasValue)
            {
                return _atgComInterface.GetCardConnection(_activeCCRackNo.Value, _activeCCSlotNo.Value);
            }

            return null;
        }

        /// <summary>
        /// Forwards to the com interface and does nothing without one.
        /// </summary>
        public void CardDisconnection(byte rackNo, byte slotNo)
        {
            if (_atgComInterface != null)
            {
                _atgComInterface.CardDisconnection(rackNo, slotNo);
            }
        }

        /// <summary>
        /// Forwards to the com interface and does nothing without one.
        /// </summary>
        public void CardWaitDisconnection(byte rackNo, byte slotNo)
        {
            if (_atgComInterface != null)
            {
                _atgComInterface.CardWaitDisconnection(rackNo, slotNo);
            }
        }

        /// <summary>
        /// Checks that the controller behind the interface matches the project by reading the info
        /// block of card (0, 1).
        /// </summary>
        private bool CheckComPartner(IAtgComInterface atgComInterface)
        {
            var socket = atgComInterface.GetCardConnection(0, 1); // Config Card
            // A data exchange service is resolved and pointed at the candidate's config card
            // socket for this one read, then cleaned up.
            var enhancedDataExchange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
            enhancedDataExchange.Socket = socket;

            var cardInfoBlk = enhancedDataExchange.GetBlock<InfoComCardPro>(TelterenComCardAddress.Info);
            enhancedDataExchange.CleanUp();

            // When no info block can be read, the partner is rejected.
            if (cardInfoBlk == null)
            {
                return false;
            }

            // The key is built the same way as the com card keys it is compared with: module type,
            // 0, then serial number.
            var key = new AtgDeviceKey((byte)cardInfoBlk.Moduletype, 0, cardInfoBlk.Serialnumber);

            TelterenComCardDeviceType comCardDeviceType = new TelterenComCardDeviceType();
            // Only the com cards of this system's own tree are compared, found by device type and
            // then by class.
            var comCards = GetAllDevice().Where(x => comCardDeviceType.DeviceTypeEqual(x?.DeviceType)).OfType<TelterenComCardDevice>();
            // The partner is accepted if the project has no Telteren com cards yet, so a fresh
            // system can connect to any controller. Otherwise one card must match both the
            // controller's key (module type, 0, serial number) and its interface version.
            return !comCards.Any() || comCards.Any(
                x => (key.Equals(((WendyBaseDevice)x)?.Key) && ((WendyComCardDevice)x).CheckInterfaceVersion(cardInfoBlk.Interfaceversion.Major, cardInfoBlk.Interfaceversion.Minor, cardInfoBlk.Interfaceversion.Build, cardInfoBlk.Interfaceversion.Revision)));
        }

        IAtgSocket _socket;

        /// <summary>
        /// Gets or sets the socket.
        /// </summary>
        /// <value>The socket.</value>
        [XmlIgnore]
        public IAtgSocket Socket
        {
            get { return _socket; }
            set
            {
                // Assigning the same socket again does nothing, so no duplicate state machine
                // events are fired.
                if (_socket != value)
                {
                    if (_socket != null)
                    {
                        // Handlers are removed from the old socket so its later events no longer
                        // reach this object.
                        _socket.CurrentUserChanged -= Socket_CurrentUserChanged;
                        _socket.ConnectionLost -= Socket_ConnectionLost;
                    }

                    _socket = value;
                    // All three protocol services always share the system socket, null included.
                    EnhancedDataExechange.Socket = value;
                    EnhancedNotification.Socket = value;
                    EnhancedCommandExecution.Socket = value;
                    // CurrentUser comes from the socket, so any change of socket may change the
                    // user.
                    RaisePropertyChanged("CurrentUser");

                    if (_socket != null)
                    {
                        _socket.CurrentUserChanged += Socket_CurrentUserChanged;
                        _socket.ConnectionLost += Socket_ConnectionLost;
                        // Each new non-null socket fires OnConnectionEvent, and clearing it fires
                        // OnDisconnectionEvent below.
                        StateMachine.OnStateMachineEvent(new OnConnectionEvent());
                    }
                    else
                    {
                        StateMachine.OnStateMachineEvent(new OnDisconnectionEvent());
                    }
                }
            }
        }

        /// <summary>
        /// A lost socket is cleared, which fires OnDisconnectionEvent through the setter.
        /// </summary>
        private void Socket_ConnectionLost(object sender, Exception e)
        {
            Socket = null;
        }

        /// <summary>
        /// When the interface reports an established connection, the config card socket is taken
        /// again; if it is the same socket, the setter ignores it.
        /// </summary>
        private void AtgComInterface_OnConnectionEstablished(object sender, EventArgs e)
        {
            Socket = AtgComInterface?.GetCardConnection(0, 1);
        }

        /// <summary>
        /// Adopts the given interface only for a non-virtual system whose controller passes
        /// CheckComPartner; returns false otherwise and changes nothing.
        /// </summary>
        public bool Connect(IAtgComInterface atgComInterface)
        {
            if (!Key.IsVirtual && CheckComPartner(atgComInterface))
            {
                AtgComInterface = atgComInterface;
                // Command state is re-evaluated on the GUI thread because CanConnect and
                // CanDisconnect depend on AtgComInterface.
                UiTaskHandler.DoInGUISync(() =>
                {
                    _disconnectDeviceCmd.RaiseCanExecuteChanged();
                    _connectDeviceCmd.RaiseCanExecuteChanged();
                });

                // Both names change since Headline1 and the connection label show the connection
                // name.
                RaisePropertyChanged("ConnectionName");
                RaisePropertyChanged("DisplayName");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing when there is no com interface; otherwise clears the interface and Socket,
        /// which fires OnDisconnectionEvent.
        /// </summary>
        public void Disconnect()
        {
            if (AtgComInterface != null)
            {
                AtgComInterface.Disconnect();
                AtgComInterface = null;
                Socket = null;
                UiTaskHandler.DoInGUISync(() =>
                {
                    _disconnectDeviceCmd.RaiseCanExecuteChanged();
                    _connectDeviceCmd.RaiseCanExecuteChanged();
                });
                RaisePropertyChanged("ConnectionName");
                RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Guards Connect against running twice and is also read by CanConnect.
        /// </summary>
        bool executingConnect = false;

        /// <summary>
        /// Starts connections to the known addresses of the IIpConnectable devices in the tree and
        /// reports a message when none can be started.
        /// </summary>
        public void Connect()
        {
            // A second call while one is running returns at once.
            if (executingConnect)
            {
                return;
            }
            executingConnect = true;

            // The query is lazy, so it is enumerated again on every check in the wait loop and
            // reflects current online states.
            var connectables = GetAllDevice().Where(d => d is IIpConnectable); // list of devices to connect to / or to disconnect from
            int wait = 0;
            // Waits in 100 ms steps for at most 10 steps while any device is still Connecting; the
            // counter only grows while that holds.
            while (connectables.Any(x => x.OnlineState == OnlineStateEnum.Connecting) && wait++ < 10)
            {
                Thread.Sleep(100); // wait until finished or timeout
            }

            // All addresses of all devices are gathered in tree order, and the first one that a
            // connector accepts ends the search.
            List<Uri> addresses = connectables.SelectMany(x => ((IIpConnectable)x).Addresses).ToList();

            bool connecting = false;
            try
            {
                foreach (var address in addresses)
                {
                    foreach (var connector in connectors)
                    {
                        // Connectors that cannot handle an address are skipped without logging.
                        if (connector.CanConnect(address))
                        {
                            try
                            {
                                // On success, connecting stops both the connector loop and the
                                // address loop.
                                connector.ConnectTo(address, null, false);
                                connecting = true;
                                break;
                            }
                            catch (AtgPhysicalLayerConnectionException e)
                            {
                                // A physical layer failure on one connector is logged and the next
                                // connector is tried.
                                Log.Error(e);
                            }
                        }
                    }

                    if (connecting)
                    {
                        break;
                    }
                }

                // Reached when no connector started any connection, including the case of no
                // addresses at all.
                if (!connecting)
                {
                    string msgConnectionFailed = I18nManager.GetResourceDictionary("SyvaTec")["msgConnectionFailed"] as string;
                    Log.WarnFormat("{0}: {1}", msgConnectionFailed, DisplayName);
                    MsgProvider.ShowMsg($"{msgConnectionFailed}: {DisplayName}", ErrorLevelEnum.Error, 5);
                }
            }
            catch (AtgTooManyConnectionsException)
            {
                // A too-many-connections error ends the search at once and is shown without a
                // timeout value.
                MsgProvider.ShowMsg(_i18nManager.GetResourceDictionary("SyvaTec")["msgConnectionFailedTooMany"], ErrorLevelEnum.Error);
            }
            catch (Exception e)
            {
                Log.Error(e, e);
                MsgProvider.ShowMsg(_i18nManager.GetResourceDictionary("SyvaTec")["msgConnectionFailed"], ErrorLevelEnum.Error);
            }
            finally 
            {
                // Resetting in finally re-enables Connect after any exception.
                executingConnect = false;
            }
        }


        #region stuff from the original device

        /// <summary>
        /// Always false for the system.
        /// </summary>
        [XmlIgnore]
        public bool IsMarked => false;

        private bool _isExpanded;

        [XmlIgnore]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Shows the connection name in brackets when one exists; for example, "Sys" connected as
        /// "ConnA" shows "Sys [ConnA]", and with no connection just "Sys".
        /// </summary>
        [XmlIgnore]
        public object Headline1
        {
            get { return DisplayName + (!string.IsNullOrWhiteSpace(ConnectionName) ? " [" + ConnectionName + "]" : ""); }
        }

        public void GetsActiveView(bool active)
        {
        }

        #endregion

        #region stuff from the original device container

        /// <summary>
        /// Exposes the same collection that the constructor watches for child state changes.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<IWendySystemExtension> SystemExtensions => _systemExtensions;

        [XmlIgnore]
        public ReadOnlyObservableCollection<IDevice> Devices { get; }

        /// <summary>
        /// Listeners are told first, then the watcher list is rebuilt for the new tree.
        /// </summary>
        protected void RaiseDeviceListChanged()
        {
            if (DeviceListChanged != null)
            {
                DeviceListChanged(this, new EventArgs());
            }

            UpdateWatchList();
        }

        public event EventHandler DeviceListChanged;

        public event EventHandler SupportedReportTypeChanged;

        /// <summary>
        /// Returns the services of the first ServiceListViewModel extension, or null when there is
        /// none.
        /// </summary>
        public IEnumerable<IWendyService> GetAllServices()
        {
            return (SystemExtensions?.OfType<global::SyvaTec.Services.ServiceListViewModel>())?.FirstOrDefault()?.Services;
        }

        /// <summary>
        /// Searches only the top-level racks, not the cards inside them; returns null when no key
        /// matches.
        /// </summary>
        public IDevice GetDevice(IDeviceKey key)
        {
            return Racks.FirstOrDefault(x => x.Key.Equals(key));
        }

        /// <summary>
        /// Lazily yields all given devices first and then, container by container, their
        /// descendants; for racks R1 and R2 this is R1, R2, then R1's cards, then R2's cards.
        /// </summary>
        private IEnumerable<IDevice> Traverse(IEnumerable<IDevice> tree)
        {
            IEnumerable<IDevice> list = tree;
            foreach (IDeviceContainer container in tree.OfType<IDeviceContainer>())
            {
                list = list.Concat(Traverse(container.Devices));
            }

            return list;
        }

        /// <summary>
        /// The result is re-evaluated on each enumeration, so it always reflects the current racks.
        /// </summary>
        public IEnumerable<IDevice> GetAllDevice()
        {
            return Traverse(Devices);
        }

        /// <summary>
        /// Looks the device up among the racks; an unknown key passes null on.
        /// </summary>
        public void RemoveDevice(IDeviceKey key)
        {
            RemoveDevice(GetDevice(key));
        }

        /// <summary>
        /// Only racks are removed; the rack handler is detached only if the rack was really in the
        /// list.
        /// </summary>
        public void RemoveDevice(IDevice device)
        {
            if (device is IWendyRack x)
            {
                if (Racks.Remove(x))
                {
                    x.DeviceListChanged -= Rack_DeviceListChanged;
                }

                // The change event is raised even when the rack was not found.
                RaiseDeviceListChanged();
            }
        }

        /// <summary>
        /// Only IWendyRack devices are added; anything else is ignored without an error.
        /// </summary>
        public void AddDevice(IDevice device)
        {
            if (device is IWendyRack x)
            {
                // fixes ZR.002794: If the a new empty rack is added in Virtual mode, 
                // we have to create a new racknumber for this new rack.
                if (x.Key.IsVirtual)
                {
                    // check if rackId is existing in ZR and create a new one
                    var rackids = Racks.OfType<IWendyRack>().Select(r => r.RackId).ToList();
                    // Virtual racks get the lowest rack id from 1 upward that no rack uses, capped
                    // at 100; with ids 1, 2 and 4 taken, the new rack gets 3.
                    byte rackid = 1;
                    while (rackids.Contains(rackid) && (rackid < 100)) rackid++;
                    x.RackId = rackid;
                }
                // The collection handler hooks State and ConfigState before the rack's own list
                // events are subscribed.
                Racks.Add(x);
                // Changes inside a rack bubble up so the watch list stays complete.
                x.DeviceListChanged += Rack_DeviceListChanged;
                RaiseDeviceListChanged();
            }
        }

        void Rack_DeviceListChanged(object sender, EventArgs e)
        {
            RaiseDeviceListChanged();
        }

        /// <summary>
        /// A rack is addable when every com card type device in it is an A6500CC; a rack with no
        /// such devices passes because All is true on an empty set.
        /// </summary>
        private static bool IsRackAddable(IRackDevice rack)
        {
            return rack.GetAllDevice().OfType<IComCardDeviceType>().All(x => x.ComCardDeviceType == ComCardDeviceType.A6500CC);
        }

        /// <summary>
        /// Holds only racks whose virtual flag matches the system's and that pass IsRackAddable.
        /// </summary>
        public bool CanHold(IDevice device)
        {
            return device is IWendyRack rackDevice && Key.IsVirtual == rackDevice.Key.IsVirtual && IsRackAddable(rackDevice);
        }

        public void CleanUp()
        {
            // Called before the rest of the teardown, so the finalizer does not run CleanUp a
            // second time.
            GC.SuppressFinalize(this);
            // Disconnecting first clears the socket and fires OnDisconnectionEvent before children
            // are cleaned.
            Disconnect();

            // The watcher collection is bound to the UI, so it is cleared on the GUI thread.
            UiTaskHandler.DoInGUISync(() =>
            {
                Watcher?.Clear();
            });

            // Every device in the tree that implements ICleanUp is cleaned, racks and cards alike.
            var allCleanUpDevices = GetAllDevice()?.OfType<ICleanUp>();

            if (allCleanUpDevices != null)
            {
                foreach (ICleanUp device in allCleanUpDevices)
                {
                    device.CleanUp();
                }
            }

            var cleanUpServices = GetAllServices()?.OfType<ICleanUp>();
            if (cleanUpServices != null)
            {
                foreach (ICleanUp s in cleanUpServices)
                {
                    s.CleanUp();
                }
            }

            var cleanUpExtensions = SystemExtensions?.OfType<ICleanUp>();
            if (cleanUpExtensions != null)
            {
                foreach (ICleanUp s in cleanUpExtensions)
                {
                    s.CleanUp();
                }
            }

            // The remaining handler and the developer mode subscription are released so events no
            // longer reach this object.
            devModeChangeSubscription?.Dispose();
            if (_activeConnectionSocket != null)
                _activeConnectionSocket.ConnectionLost -= ActiveConnectionSocket_ConnectionLost;
            EnhancedDataExechange?.CleanUp();

            // The view is removed from navigation history so the UI no longer refers to this
            // object.
            ServiceLocator.Current.GetInstance<INavigationManager>().RemoveFromHistory(_view);
        }

        private DelegateCommand _deleteItemCmd;

        /// <summary>
        /// Deletion is always allowed, so the command is always enabled.
        /// </summary>
        private void InitDeleteItem()
        {
            _deleteItemCmd = new DelegateCommand(Delete, CanDelete);
        }

        private void Delete()
        {
            if (CanDelete())
            {
                // The system is removed from its parent in the current project before its own
                // teardown.
                ProjectMgr.CurrentProject.GetParent(this)
                    .RemoveDevice(this);
                CleanUp();
            }
        }

        private static bool CanDelete()
        {
            return true;
        }

        [XmlIgnore]
        public ICommand DeleteItemCmd => _deleteItemCmd;

        #endregion stuff from the original device container

        #region stuff from the original xml-serializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the version attribute, the key and then one element per rack, in the order
        /// WriteXml produces them.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // The attribute must be read before ReadStartElement, because attributes belong to the
            // start element.
            string verString = reader.GetAttribute("InterfaceVersion");
            if (!string.IsNullOrEmpty(verString) && Version.TryParse(verString, out Version ver))
            {
                InterfaceVersion = new VersionInfo() { Major = (short)ver.Major, Minor = (ushort)ver.Minor, Revision = (ushort)ver.Revision, Build = (ushort)ver.Build };
            }
            else // FRID1024820: In some cases the version string is empty (used for example builders)
                // fallback to old version
            {
                InterfaceVersion = new VersionInfo() { Major = 1, Minor = 0, Revision = 0, Build = 0 };
            }
            reader.ReadStartElement();
            var key4Xml = new XmlSerializer(typeof(VirtualDeviceKey));
            // The key is optional; without it Key4Xml stays unchanged.
            if (reader.IsStartElement("VirtualDeviceKey"))
            {
                Key4Xml = key4Xml.Deserialize(reader) as VirtualDeviceKey;
            }

            // An empty element ends reading here, after the key.
            if (reader.NodeType == XmlNodeType.None)
            {
                return;
            }

            // Each Rack element carries its type name, which selects the serializer for its
            // content.
            while (reader.IsStartElement("Rack"))
            {
                string fullName = reader.GetAttribute("FullName");

                Type type = null;

                // The type is searched in every loaded assembly, so the assembly that defines the
                // rack must already be loaded.
                foreach (Assembly loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = loadedAssembly.GetType(fullName);
                    if (type != null)
                    {
                        break;
                    }
                }

                // Unknown names and types that are not racks stop reading with an XmlException.
                if (type == null || !typeof(IWendyRack).IsAssignableFrom(type))
                {
                    throw new XmlException("Unsupported rack type: " + fullName);
                }

                var deviceSerializer = new XmlSerializer(type);
                reader.ReadStartElement("Rack");
                // AddDevice wires events and raises DeviceListChanged for each rack read.
                AddDevice((IDevice)deviceSerializer.Deserialize(reader));
                reader.ReadEndElement();
            }
            // Closes the system element opened by ReadStartElement above.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the version attribute first, then the key element, then one Rack element per
        /// rack.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // A null version writes no attribute, which ReadXml turns into 1.0.0.0.
            if (InterfaceVersion != null)
            {
                var ver = new Version(InterfaceVersion.Major, InterfaceVersion.Minor, InterfaceVersion.Build, InterfaceVersion.Revision);
                writer.WriteAttributeString("InterfaceVersion", ver.ToString());
            }

            var key4Xml = new XmlSerializer(typeof(VirtualDeviceKey));
            key4Xml.Serialize(writer, Key4Xml);

            foreach (IWendyRack device in Racks)
            {
                writer.WriteStartElement("Rack");

                // not really nice, but simple and works:
                // to find the serializer i have to store the type inside the xml
                writer.WriteAttributeString("FullName", device.GetType().FullName);
                // Each rack is written with a serializer for its runtime type, matching the
                // FullName attribute that ReadXml uses to find it.
                var deviceSerializer = new XmlSerializer(device.GetType());
                deviceSerializer.Serialize(writer, device);

                writer.WriteEndElement();
            }
        }

        #endregion stuff from the original xml-serializable

        #region stuff from the original connectable device

        private DelegateCommand _disconnectDeviceCmd;
        private DelegateCommand _connectDeviceCmd;

        /// <summary>
        /// Connect and Disconnect are wired to commands whose enabled state depends on the
        /// connection and online state.
        /// </summary>
        private void InitConnectableDevice()
        {
            _disconnectDeviceCmd = new DelegateCommand(Disconnect, CanDisconnect);
            _connectDeviceCmd = new DelegateCommand(Connect, CanConnect);
        }

        /// <summary>
        /// Disconnect is enabled only with a com interface that is not of the IsConnectedViaFtdi
        /// kind and while online, disconnected or in an unknown state.
        /// </summary>
        private bool CanDisconnect()
        {
            return AtgComInterface != null && !IsConnectedViaFtdi() && (OnlineState == OnlineStateEnum.Unknown || OnlineState == OnlineStateEnum.Online || OnlineState == OnlineStateEnum.Disconnected);
        }

        /// <summary>
        /// Connect is enabled for a non-virtual system that is not already connecting and has
        /// either no com interface or is Offline.
        /// </summary>
        private bool CanConnect()
        {
            return !executingConnect && !Key.IsVirtual && (AtgComInterface == null || OnlineState == OnlineStateEnum.Offline);
        }

        public ICommand DisconnectDeviceCmd => _disconnectDeviceCmd;

        public ICommand ConnectDeviceCmd => _connectDeviceCmd;

        /// <summary>
        /// Null while no com interface is set.
        /// </summary>
        public string ConnectionName => AtgComInterface?.ConnectionName;
        #endregion

        public ObservableCollection<TelterenDeviceStatusWatcher> Watcher => watcher;

        /// <summary>
        /// Rebuilds the whole list from scratch under a lock on the collection, creating one
        /// watcher per WendyBaseDevice in the tree.
        /// </summary>
        private void UpdateWatchList()
        {
            lock (watcher)
            {
                watcher.Clear();
                foreach (WendyBaseDevice sub in GetAllDevice().OfType<WendyBaseDevice>())
                {
                    watcher.Add(new TelterenDeviceStatusWatcher(sub, this));
                }
            }
        }

        /// <summary>
        /// Always false; values assigned are ignored.
        /// </summary>
        [XmlIgnore]
        public bool IsPwdProtected
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Create Additional Ribbon items of the device.
        /// </summary>
        protected IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
        {
            List<RibbonItem> result = new List<RibbonItem>();

            ImageSource setTimeImage = GlobalResources["ico_set_time"] as ImageSource;

            // Order 2000 is given to the set-time item only; the license item keeps its default
            // order.
            _setTimeCmd = new DelegateCommand(SetTime, CanSetTime);
            RibbonSingleItem setTimeItem = new I18nRibbonItem("SyvaTec", "lblSetTime", _setTimeCmd, setTimeImage)
            {
                Order = 2000
            };
            result.Add(setTimeItem);

            ImageSource setLicenseImage = GlobalResources["ico_certificate_key"] as ImageSource;

            _setLicenseCmd = new DelegateCommand(SetLicense, CanSetLicense);
            RibbonSingleItem setLicenseItem = new I18nRibbonItem("SyvaTec", "lblSetLicense", _setLicenseCmd, setLicenseImage);
            result.Add(setLicenseItem);


            return result;
        }

        private IEnumerable<RibbonItem> _additionalRibbonItems;
        /// <summary>
        /// Built at most once, and only once InterfaceVersion is known; before that it returns
        /// null.
        /// </summary>
        public IEnumerable<RibbonItem> AdditionalRibbonItems
        {
            get
            {
                if (_additionalRibbonItems == null && InterfaceVersion != null)
                {
                    _additionalRibbonItems = CreateAdditionalRibbonItems();
                }
                return _additionalRibbonItems;
            }
        }

        /// <summary>
        /// Runs on the GUI thread; the two ribbon commands may still be null, hence the
        /// null-conditional calls.
        /// </summary>
        private void UpdateEnabledStateOfButtons()
        {
            UiTaskHandler.DoInGUISync(() =>
            {
                _disconnectDeviceCmd.RaiseCanExecuteChanged();
                _connectDeviceCmd.RaiseCanExecuteChanged();
                _setTimeCmd?.RaiseCanExecuteChanged();
                _setLicenseCmd?.RaiseCanExecuteChanged();
            });
        }

        private DelegateCommand _setTimeCmd;

        private bool CanSetTime()
        {
            // Setting the time requires the online state and the AdminWrite right. Button
            // state is refreshed when OnlineState or user rights change.
            return OnlineState == OnlineStateEnum.Online &&
                HasUserRight(UserRights.AdminWrite);
        }

        /// <summary>
        /// Runs the command through the busy indicator with the localized label; results arrive in
        /// SetTimeCallback.
        /// </summary>
        private void SetTime()
        {
            BusyIndicator.QueueBusyTask(SetTimeTask, SetTimeCallback, Strings["lblSetTime"]);
        }

        /// <summary>
        /// Uses the system's shared command execution service and thus the config card socket.
        /// </summary>
        private object SetTimeTask(ITaskInfo t)
        {
            // send UTC time to controller
            EnhancedCommandExecution.ExcuteCmd(new Commands.SetTime(DateTime.Now.ToUniversalTime()));
            return null;
        }

        /// <summary>
        /// A failure is shown with a value of 5 and logged, while success is shown as info.
        /// </summary>
        private void SetTimeCallback(Exception ex, object result)
        {
            if (ex != null)
            {
                MsgProvider.ShowMsg(DisplayName, Strings["msgSetTimeFailed"] as string, ErrorLevelEnum.Error, 5);
                Log.Error(ex, ex);
            }
            else
            {
                MsgProvider.ShowMsg(DisplayName, Strings["msgSetTimeOk"] as string, ErrorLevelEnum.Info);
            }
        }

        private DelegateCommand _setLicenseCmd;

        /// <summary>
        /// Needs the Online state and the ManageLicense right of the logged-in user.
        /// </summary>
        private bool CanSetLicense()
        {
            return OnlineState == OnlineStateEnum.Online &&
                HasUserRight(UserRights.ManageLicense);
        }

        /// <summary>
        /// Asks the user for a license and a target com card in a modal dialog, then sends the
        /// license to that card in the background.
        /// </summary>
        private void SetLicense()
        {
            IMsgProvider msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();

            License.EnterLicenseDialog enterLicenseDialog = new License.EnterLicenseDialog { DataContext = new License.EnterLicenseViewmodel() };
            // The dialog offers only devices that implement ILicenseApplicableDevice.
            enterLicenseDialog.Viewmodel.AvailableComcards = GetAllDevice().OfType<ILicenseApplicableDevice>();

            var result = msgProvider.ShowModalMsg<string>(Strings["lblSetLicense"] as string, enterLicenseDialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.Info);

            // Only OK sends anything; the second item of the result is the entered license string.
            if (result.Item1 == ResultEnum.OK)
            {
                // The command and the chosen card's socket travel together as the task argument,
                // so the license goes to the selected card, not to the config card.
                BusyIndicator.QueueBusyTask<object, Tuple<IWendyCommand, IAtgSocket>>(
                    Tuple.Create<IWendyCommand, IAtgSocket>(new Commands.SetLicense(result.Item2), ((IWendyDevice)enterLicenseDialog.Viewmodel.SelectedComcard).AtgSocket),
                    SetLicenseTask, SetLicenseCallback, Strings["lblSetLicense"], false, false);
            }
        }

        /// <summary>
        /// Static and self-contained: it resolves a command execution service, points it at the
        /// given socket and runs the command.
        /// </summary>
        private static object SetLicenseTask(ITaskInfo t, Tuple<IWendyCommand, IAtgSocket> cmd)
        {
            var enhancedCommandExecutionProtocol = ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();
            enhancedCommandExecutionProtocol.Socket = cmd.Item2;
            enhancedCommandExecutionProtocol.ExcuteCmd(cmd.Item1);
            return null;
        }

        /// <summary>
        /// A failure is shown with a value of 5 and logged, while success is shown as info.
        /// </summary>
        private void SetLicenseCallback(Exception ex, object result)
        {
            if (ex != null)
            {
                MsgProvider.ShowMsg(DisplayName, Strings["msgSetLicenseFailed"] as string, ErrorLevelEnum.Error, 5);
                Log.Error(ex, ex);
            }
            else
            {
                MsgProvider.ShowMsg(DisplayName, Strings["msgSetLicenseOk"] as string, ErrorLevelEnum.Info);
            }
        }

        GenericUIModule.ViewModels.AbstractStatusElement _statusRoot;

        /// <summary>
        /// The observer passes status root updates to registrations such as the program state
        /// subscription in the constructor.
        /// </summary>
        readonly GenericUIModule.ViewModels.StatusRootObserver _statusRootObserver = new GenericUIModule.ViewModels.StatusRootObserver();

        protected GenericUIModule.ViewModels.StatusRootObserver StatusRootObserver => _statusRootObserver;


        [XmlIgnore]
        public GenericUIModule.ViewModels.AbstractStatusElement StatusRoot
        {
            get { return _statusRoot; }
            // Passing the root to the observer lets the registered status elements start
            // reporting.
            set
            {
                _statusRoot = value;
                _statusRootObserver.StatusRoot = value;
                RaisePropertyChanged("StatusRoot");
            }
        }

        #region stuff from the original dragable & dropable 

        /// <summary>
        /// The Accepted DropObjects are only Comcards into an empty rack! And these comcards are only 
        /// allowed if they are NOT physical connected! (for the moment workingdata are unknown for a physical connected comcard because
        /// we come from the "file open"-dialog!)
        /// </summary>
        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            // On a virtual system, racks that pass IsRackAddable are accepted; the IRackDevice
            // check uses the declared drop type.
            if ((Key.IsVirtual) && (typeof(IRackDevice).IsAssignableFrom(dropType)) && (IsRackAddable(dropObjPreview as IRackDevice)))
                return true;

            // drag&drop copy of complete systems
            if (DevModeActive)
                if (SeldaRen.CopySystemHelper.SystemCopyIsPossible(dropObjPreview as TelterenSystemDevice, this))
                    return true;

            // Anything else is refused.
            return false;
        }

        /// <summary>
        /// Racks go into virtual systems only; a whole system is pasted when CopySystemHelper
        /// allows it.
        /// </summary>
        public void Drop(object dropObj)
        {
            if ((Key.IsVirtual) && (dropObj is IRackDevice))
                AddDevice(dropObj as IRackDevice);

            // drag&drop copy of complete systems
            if (SeldaRen.CopySystemHelper.SystemCopyIsPossible(dropObj as TelterenSystemDevice, this))
                SeldaRen.CopySystemHelper.PasteSystem(dropObj as TelterenSystemDevice, this);
        }

        /// <summary>
        /// The field is static, so the flag is shared by every instance, while the change
        /// notification is raised only by the instance whose setter runs.
        /// </summary>
        private static bool _devModeActive = false;

        public bool DevModeActive
        {
            get { return _devModeActive; }
            set
            {
                _devModeActive = value;
                RaisePropertyChanged("DevModeActive");
            }
        }

        /// <summary>
        /// A real system only offers Copy, while a virtual one also offers Move.
        /// </summary>
        public DragDropEffects DragSupport
        {
            get
            {
                if (Key.IsVirtual == false)
                    return DragDropEffects.Copy; // a currently accessed system can always be dragged via dropdown (test if MSC; then also move possible?)
                else
                    return DragDropEffects.Copy | DragDropEffects.Move; // all DragDropEffects are supported
            }
        }

        /// <summary>
        /// Returns the type of dragged objects.
        /// </summary>
        public Type DragType => GetType();

        /// <summary>
        /// Returns the dragobject with the effects needed, also
        /// it will set it's state to the "dragging state".
        /// </summary>
        public object GetDragObject(DragDropEffects effects)
        {
            if (Key.IsVirtual) // Virtual system -> normal dragging
            {
                // A Move takes a virtual system out of its parent and hands over the object
                // itself.
                if (effects == DragDropEffects.Move)
                {
                    ProjectMgr.CurrentProject.GetParent(this)?.RemoveDevice(this);
                    return this;
                }
                else // copy and other unsupported effects
                {
                    // A copy or any other effect yields a virtual clone.
                    return CreateVirtualClone();
                }
            }
            else // always create a clone when a physical system is involved
            {
                // A real system is never moved; dragging it yields a virtual clone.
                return CreateVirtualClone();
            }
        }

        /// <summary>
        /// Returns a small form of the Dragging Object.
        /// </summary>
        public object GetDragObjectPreview(DragDropEffects effects)
        {
            // The preview is the system itself.
            return this;
        }

        #endregion

        /// <summary>
        /// The Accepted Copy-Paste Objects are only Comcards into an empty rack! And these comcards are only 
        /// allowed if they are NOT physical connected! (for the moment workingdata are unknown for a physical connected comcard because
        /// we come from the "file open"-dialog!)
        /// </summary>
        public bool AcceptsObject(object obj)
        {
            // Accepts only racks pasted into a virtual system that can be cloned and that pass
            // IsRackAddable.
            if (Key.IsVirtual && obj is IRackDevice rackDev && rackDev.CanCreateVirtualClone() && IsRackAddable(rackDev))
                return true;

            return false;

        }

        /// <summary>
        /// A virtual clone of the rack is added rather than the rack itself.
        /// </summary>
        public void Paste(object obj)
        {
            if ((Key.IsVirtual) && (obj != null) && (obj is IRackDevice))
                AddDevice((obj as IRackDevice).CreateVirtualClone());
        }

        /// <summary>
        /// Copying yields the same virtual clone as a drag.
        /// </summary>
        public object Copy()
        {
            return CreateVirtualClone();
        }

        #region IReportable

        /// <summary>
        /// True when T is SystemInventoryReportSource or any type it inherits or implements, such
        /// as IReportSource.
        /// </summary>
        public bool IsSupportedReportType<T>() where T : CommonAdministrativeInterface.Reporting.IReportSource
        {
            return typeof(T).IsAssignableFrom(typeof(CommonAdministrativeInterface.Reporting.SystemInventoryReportSource));
        }

        /// <summary>
        /// Builds an inventory with one row per card below the racks, plus connection addresses and
        /// MAC addresses; other report types get default.
        /// </summary>
        public T GetReportData<T>() where T : CommonAdministrativeInterface.Reporting.IReportSource
        {
            if (typeof(T).IsAssignableFrom(typeof(CommonAdministrativeInterface.Reporting.SystemInventoryReportSource)))
            {
                var items = new List<CommonAdministrativeInterface.Reporting.SystemInventoryItem>();

                var hwRevConv = new GenericUIModule.Views.Converter.HwRevisionConverter();

                // Racks themselves are excluded, so each row describes a card.
                foreach (WendyBaseDevice comCard in GetAllDevice().OfType<WendyBaseDevice>().
                    Where(d => (!(d is IWendyRack))
                    ))
                {
                    ServiceGlobal serviceGlobal = null;
                    string serialNumber = null;
                    string fwVersion = null;
                    string boVersion = null;
                    string hwRevision = null;
                    // only show infos if connected and not in maintainance mode:
                    if (comCard.OnlineState == OnlineStateEnum.Online || comCard.OnlineState == OnlineStateEnum.Unknown)
                    {
                        // A failed read is logged and the row keeps "-" for the text fields and -1
                        // or -1000 for the numbers.
                        try
                        {
                            // Serial number, firmware, bootloader and hardware revision all come
                            // from one info block of the card.
                            AtgCommonModule.Helper.UnifiedInfoBlockVersionData unifiedInfo = new AtgCommonModule.Helper.UnifiedInfoBlockVersionData(comCard.EnhancedDataExechange.GetBlock(20, 1));
                            serialNumber = unifiedInfo.SerialNumber;
                            fwVersion = unifiedInfo.ApplicationVersion.ToString();
                            boVersion = unifiedInfo.BootloaderVersion.ToString();
                            hwRevision = hwRevConv.Convert(new object[] { unifiedInfo.HardwareRevision, 0, 0, 0 }, null, null, null) as string;
                            serviceGlobal = comCard.EnhancedDataExechange.GetBlock(15, 2) as ServiceGlobal;
                        }
                        catch (Exception e)
                        {
                            Log.Error(e, e);
                        }
                    }

                    // Each row carries rack, slot and type even when the card could not be read.
                    items.Add(new CommonAdministrativeInterface.Reporting.SystemInventoryItem
                    {
                        Rack = comCard.RackNo,
                        Slot = comCard.SlotNo,
                        Type = comCard.DeviceType.DisplayName,

                        Serial = serialNumber ?? "-",
                        FW = fwVersion ?? "-",
                        BL = boVersion ?? "-",
                        HW = hwRevision ?? "-",

                        Runtime = serviceGlobal != null ? (float)serviceGlobal.Workhours : -1f,
                        Uptime = serviceGlobal != null ? (float)serviceGlobal.Uptime : -1f,
                        MaxTemp = serviceGlobal != null ? serviceGlobal.Maxtemperature : -1000f,
                        ConfigVersion = comCard.BsonRoot != null ? comCard.BsonRoot.GetElementValueOrFallback($"GUI.CardInfo.ConfigurationVersion.C", "-") : "-"
                    });
                }

                var reportSource = new CommonAdministrativeInterface.Reporting.SystemInventoryReportSource(items);

                // Only rack-mounted devices that have IP addresses, ordered by slot, give the
                // connection string and the MAC list.
                var add = GetAllDevice().Where(d => d is IIpConnectable && d is IRackMounted).OrderBy(x => ((IRackMounted)x).SlotNo);
                // Only host names are kept, joined with " / ".
                var addr = add.SelectMany(x => ((IIpConnectable)x).Addresses).Select(x => x.Host).ToList();
                reportSource.ConnectionString = string.Join(" / ", addr);

                var macs = new List<string>();
                foreach (IComCardProDevice comCardPro in add.OfType<IComCardProDevice>())
                {
                    macs.Add(comCardPro.GetMacAddress());
                }
                reportSource.MacAddresses = string.Join(" / ", macs);

                // The cast through object is needed because T is only known to be an
                // IReportSource.
                return (T)(object)reportSource;
            }

            return default;
        }

        #endregion

        /// <summary>
        /// Forwards a user change on the socket so bindings to CurrentUser refresh.
        /// </summary>
        private void Socket_CurrentUserChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("CurrentUser");
        }

        /// <summary>
        /// Null while there is no socket or no one is logged in.
        /// </summary>
        public IUserInfo CurrentUser => Socket?.CurrentUser;

        /// <summary>
        /// Refreshes every command's enabled state and re-raises OnlineState so bindings that
        /// depend on rights re-evaluate.
        /// </summary>
        public virtual void OnCurrentUserRightsChanged()
        {
            UpdateEnabledStateOfButtons();
            RaisePropertyChanged("OnlineState");
        }

        /// <summary>
        /// Returns false when nobody is logged in.
        /// </summary>
        public bool HasUserRight(UserRights rightToCheck)
        {
            return CurrentUser?.HasRightTo(rightToCheck) ?? false;
        }

        /// <summary>
        /// Exports system info using the first active and the first inactive com card, each through
        /// its own data exchange service.
        /// </summary>
        public Task GetExportMaintenanceDataTask(string fileName)
        {
            IEnhancedDataExechange activeDataExchange = null;
            IEnhancedDataExechange passiveDataExchange = null;
            var comCards = GetComCardsWithActiveState();

            // Either card may be missing, in which case null is passed for its data exchange and
            // slot.
            var activeCard = comCards.FirstOrDefault(x => x.Item2);
            if (activeCard != null)
            {
                activeDataExchange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
                // The socket comes from the current com interface and is null while disconnected.
                activeDataExchange.Socket = GetCardConnection(activeCard.Item1.RackNo, activeCard.Item1.SlotNo);
            }

            var passiveCard = comCards.FirstOrDefault(x => !x.Item2);
            if (passiveCard != null)
            {
                passiveDataExchange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
                passiveDataExchange.Socket = GetCardConnection(passiveCard.Item1.RackNo, passiveCard.Item1.SlotNo);
            }

            return SeldaRen.Services.SystemLog.SystemLogExtensionExtended.LogEventHelper.WriteDevSystemInfoToFile(
                activeDataExchange, activeCard?.Item1?.SlotNo, passiveDataExchange, passiveCard?.Item1?.SlotNo, fileName, this);
        }

        /// <summary>
        /// False while no com interface is set.
        /// </summary>
        public bool IsConnectedViaFtdi()
        {
            return _atgComInterface != null && _atgComInterface.IsConnectedViaFtdi();
        }

        private SystemProgramState _currentSystemProgramState;

        /// <summary>
        /// Set only by the status root subscription in the constructor.
        /// </summary>
        public SystemProgramState CurrentSystemProgramState
        {
            get { return _currentSystemProgramState; }
            private set
            {
                _currentSystemProgramState = value;
                RaisePropertyChanged("CurrentSystemProgramState");
            }
        }

        /// <summary>
        /// Always SystemForA6500CP.
        /// </summary>
        public SystemDeviceType SystemDeviceType => SystemDeviceType.SystemForA6500CP;
    }
}
