/*
 * Acts as the view model and device node for one system. It holds the racks and system extensions,
 * connects to protocol services resolved through the service locator, and passes connection,
 * block, key and version changes to a state machine. A connection arrives as an IAtgComInterface
 * through Connect and is checked by CheckComPartner. Its rack 0, slot 1 socket then goes to the
 * Socket setter, which hands it to the data exchange, notification and command execution services.
 * State and ConfigState changes of children bubble up through weak event handlers, so the
 * aggregated values refresh. The class also writes and reads its racks as XML, builds virtual
 * clones for drag, drop and clipboard, offers ribbon commands for time, password and license, and
 * produces an inventory report.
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
using DravaRia.Dialogs;
using DravaRia.StateMaschine;
using ZalmevanBaseInterface;
using PelraVia.GeneratedCode;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterface.IPConnect;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.AppHandling;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.Clipboard;
using CommonUIInterface.DragAndDrop;
using CommonUIInterface.Navigation;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTimer;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;
using CommonUIInterfaces.UiMessages;
using DeviceUtilityConfigureModule.Helper;
using DixonBaseInterface;
using log4net;
using Prism.Commands;
using Prism.Events;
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
using SeldaRen.Commands;
using SeldaRen.Services;
using SeldaRen.StateMachine;
using SeldaRen.StateMachine.Events;
using SeldaRen.Views;
using SetLicense = SeldaRen.Commands.SetLicense;
using SetPassword = SeldaRen.Commands.SetPassword;
using UiTaskHandler = CommonUIInterface.UiTaskHandler;

namespace SeldaRen
{
    /// <summary>
    /// Connection, drag, drop, clipboard and cloning behavior branch on Key.IsVirtual, so Key4Xml
    /// must be assigned before any of those members run.
    /// </summary>
    public class WendySystemDevice : BindableBase, IWendySystem, IDevice, INotifyPropertyChanged, IDeviceContainer, ICleanUp, IAuthentication, ILoggedInUser, ISystemDeviceType, INavigationNode, IMainRegionViewModel, IDeleteItem, IDeviceFunctions, IXmlSerializable, IConnectableDevice, ISystemUpdateableDevice, IAdditionalRibbonItems, IStatusRoot, IDropable, IDragable, IClipboard, IClipboardSource, IClipboardTarget, IReportable
    {
        /// <summary>
        /// Token of the developer-mode subscription made in the constructor; CleanUp disposes it so
        /// the aggregator stops calling OnDeveloperModeChanged.
        /// </summary>
        private readonly SubscriptionToken devModeChangeSubscription;
        private string _defaultDisplayName;
        private string _userDisplayName;
        private VersionInfo _interfaceVersion;

        /// <summary>
        /// All registered IPDeviceConnector instances, fetched once in InitUsefullServices;
        /// ConnectTo and Connect try them in this order and stop at the first that connects.
        /// </summary>
        private IEnumerable<IPDeviceConnector> connectors;

        private List<AbstractBlock> _rackInfo = new List<AbstractBlock>();

        /// <summary>
        /// Backing store for Racks and the read-only Devices view; AddDevice and RemoveDevice hook
        /// and unhook each rack's DeviceListChanged and raise this system's own, which direct edits
        /// of Racks skip.
        /// </summary>
        private readonly ObservableCollection<IDevice> _racks = new ObservableCollection<IDevice>();
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DateTime SearchForActiveConnectionSince = DateTime.MinValue;

        public WendySystemDevice()
        {
            // Weak handlers on both child collections attach State and ConfigState listeners to
            // each added item, so this system's aggregated State and ConfigState refresh whenever
            // a rack or extension changes.
            CollectionChangedEventManager.AddHandler(Racks, SubSystem_CollectionChanged);
            CollectionChangedEventManager.AddHandler(SystemExtensions, SubSystem_CollectionChanged);
            // Must run before the lines below: it assigns _i18nManager, the protocol services and
            // _stateMachine, which the i18n registration and every setter that posts state machine
            // events rely on.
            InitUsefullServices();

            // The delete command is created here and the connect and disconnect commands next, so
            // both exist before OnlineState or Connect call RaiseCanExecuteChanged on them.
            InitDeleteItem();

            InitConnectableDevice();

            // set read only for the outside
            _racks_readOnly = new ReadOnlyObservableCollection<IDevice>(_racks);
            // Binds DefaultDisplayName to the localized label of the SeldaRen module; its setter
            // also raises DisplayName and Headline1.
            I18nManager.RegisterPropertyUpdate(this, "SeldaRen", "lblATGSystemCC", x => x.DefaultDisplayName);

            // Each update of the boolean status element at this path is copied into
            // IsPwdProtected, whose setter also refreshes the reset-password command's enablement.
            StatusRootObserver.RegisterForStatusRootUpdates<GenericUIModule.ViewModels.BoolStatusValueElement, bool>("Helper.ConfigurationInterface.PasswordProtected", x => { IsPwdProtected = x; });

            // Subscribes through the Prism event aggregator; the token is kept so CleanUp can
            // dispose it.
            devModeChangeSubscription = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);
        }

        /// <summary>
        /// DevModeActive writes a static field, so the new flag applies to every system instance,
        /// not only this one.
        /// </summary>
        private void OnDeveloperModeChanged(bool active)
        {
            DevModeActive = active;
            AcceptsDrop(null, null, DragDropEffects.None);
        }

        /// <summary>
        /// Finalizer fallback; CleanUp calls GC.SuppressFinalize, so a system cleaned up explicitly
        /// is not cleaned again here.
        /// </summary>
        ~WendySystemDevice()
        {
            CleanUp();
        }

        /// <summary>
        /// Localized name fed by the i18n registration; raising DisplayName and Headline1 too keeps
        /// bindings on the derived texts current.
        /// </summary>
        public string DefaultDisplayName
        {
            get => _defaultDisplayName;
            private set
            {
                _defaultDisplayName = value;
                RaisePropertyChanged(nameof(DefaultDisplayName));
                RaisePropertyChanged(nameof(DisplayName));
                RaisePropertyChanged(nameof(Headline1));
            }
        }

        /// <summary>
        /// User-chosen name that DisplayName prefers over DefaultDisplayName whenever it is not
        /// null.
        /// </summary>
        public string UserDisplayName
        {
            get => _userDisplayName;
            set
            {
                _userDisplayName = value;
                RaisePropertyChanged(nameof(UserDisplayName));
                RaisePropertyChanged(nameof(DisplayName));
                RaisePropertyChanged(nameof(Headline1));
            }
        }

        /// <summary>
        /// The setter compares the four components, not the reference, so assigning an equal
        /// VersionInfo does nothing. A real change posts InterfaceVersionChangedEvt and re-raises
        /// AdditionalRibbonItems, which is only built once a version is present. A non-null value
        /// is needed once a version is stored, because its components are read.
        /// </summary>
        public VersionInfo InterfaceVersion
        {
            get => _interfaceVersion;
            set
            {
                if (_interfaceVersion == null
                    || _interfaceVersion.Major != value.Major
                    || _interfaceVersion.Minor != value.Minor
                    || _interfaceVersion.Build != value.Build
                    || _interfaceVersion.Revision != value.Revision)
                {
                    _interfaceVersion = value;
                    StateMachine.OnStateMachineEvent(new InterfaceVersionChangedEvt());
                    RaisePropertyChanged(nameof(AdditionalRibbonItems));
                }
            }
        }

        [XmlIgnore]
        public string DisplayName => UserDisplayName ?? DefaultDisplayName;

        /// <summary>
        /// Only Add and Remove change subscriptions: added children get weak State and ConfigState
        /// listeners, and removed children lose them.
        /// </summary>
        private void SubSystem_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems.OfType<INotifyPropertyChanged>())
                    {
                        PropertyChangedEventManager.AddHandler(item, SubSystem_StatePropertyChanged, "State");
                        PropertyChangedEventManager.AddHandler(item, SubSystem_ConfigStatePropertyChanged, "ConfigState");
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems.OfType<INotifyPropertyChanged>())
                    {
                        PropertyChangedEventManager.RemoveHandler(item, SubSystem_StatePropertyChanged, "State");
                        PropertyChangedEventManager.RemoveHandler(item, SubSystem_ConfigStatePropertyChanged, "ConfigState");
                    }
                }
            }
        }

        /// <summary>
        /// Any child State change re-raises this system's State, whose getter recomputes the worst
        /// child state while online.
        /// </summary>
        private void SubSystem_StatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(State));
        }

        /// <summary>
        /// Same forwarding for ConfigState, which aggregates the child config states on every read.
        /// </summary>
        private void SubSystem_ConfigStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(ConfigState));
        }

        /// <summary>
        /// Posts the update request to the state machine first, then refreshes all extensions in
        /// parallel. ToList takes a snapshot, so the parallel loop never enumerates the live
        /// collection. Parallel.ForEach returns only after every extension has finished.
        /// </summary>
        public void UpdateData(DateTime timestamp)
        {
            StateMachine.OnStateMachineEvent(new OnUpdateRequestedEvent(timestamp));
            Parallel.ForEach(SystemExtensions.ToList(), ext => { ext.UpdateData(timestamp); });
        }

        /// <summary>
        /// Resolves the protocol services and subscribes to block, IP-change and user-rights
        /// notifications. The state machine starts in InitialState, with a delegate that yields a
        /// new CheckVersionState. The connectors are kept for later reconnects.
        /// </summary>
        private void InitUsefullServices()
        {
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _enhancedDataExechange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
            _enhancedNotification = ServiceLocator.Current.GetInstance<IEnhancedNotification>();
            _enhancedNotification.BlockChanged += EnhancedNotification_BlockChanged;
            _enhancedNotification.BlockRemoved += EnhancedNotification_BlockRemoved;
            _enhancedNotification.OnChangeIpEvent += EnhancedNotification_OnChangeIpEvent;
            _enhancedNotification.OnUserRightsChanged += EnhancedNotification_OnUserRightsChanged;
            _enhancedCommandExecution = ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();
            _projectMgr = ServiceLocator.Current.GetInstance<IProjectManager>();
            var stateMachineFactory = ServiceLocator.Current.GetInstance<IStateMachineFactory>();
            _stateMachine = stateMachineFactory.CreateStateMaschine(new InitialState(), this, _ => new CheckVersionState(), () => "WendySystem");
            connectors = ServiceLocator.Current.GetAllInstances<IPDeviceConnector>();
        }

        /// <summary>
        /// Pushes the notified rights bitmask into the logged-in user; nothing happens while there
        /// is no socket or user.
        /// </summary>
        private void EnhancedNotification_OnUserRightsChanged(object sender, UserRightsChangeEvent e)
        {
            CurrentUser?.UpdateRights(e.UserRightsBitmask);
        }

        /// <summary>
        /// Unless IsConnectedViaFtdi reports true, builds an atg URI from the announced address and
        /// port and schedules a reconnect through the UI timer with a timeout argument of 15.
        /// </summary>
        private void EnhancedNotification_OnChangeIpEvent(object sender, ChangeIpEvent e)
        {
            if (!IsConnectedViaFtdi())
            {
                var addr = new Uri(string.Format("atg://{0}:{1}", IPHelper.ParseIpToString(e.Ip), e.MachineStudioPort));
                UiTimer.AddTimeOut(15, () => ConnectTo(addr));
            }
        }

        /// <summary>
        /// Tries each connector that accepts the URI and returns on the first success. A
        /// physical-layer failure is logged and the next connector is tried. If none succeeds, the
        /// call ends without a message; other exception types are not caught here.
        /// </summary>
        private void ConnectTo(Uri addr)
        {
            foreach (var connector in connectors)
            {
                if (connector.CanConnect(addr))
                {
                    try
                    {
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
        /// Forwards removals to the state machine, narrowing component and index to byte for the
        /// event constructor.
        /// </summary>
        private void EnhancedNotification_BlockRemoved(object sender, BlockRemovedEventArgs e)
        {
            StateMachine.OnStateMachineEvent(new OnBlockRemovedEvent((byte)e.Component, (byte)e.Index));
        }

        /// <summary>
        /// Every changed block is forwarded unfiltered; the state machine decides what to do with
        /// it.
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
        /// Resolved on first use and cached for later calls.
        /// </summary>
        [XmlIgnore]
        public IUiTimer UiTimer
        {
            get
            {
                if (_uiTimer == null)
                {
                    _uiTimer = CommonServiceLocator.ServiceLocator.Current.GetInstance<IUiTimer>();
                }
                return _uiTimer;
            }
        }

        /// <summary>
        /// Created on first access and reused; the ribbon icons are looked up in it.
        /// </summary>
        [XmlIgnore]
        protected ResourceDictionary GlobalResources
        {
            get
            {
                if (_globalResources == null)
                {
                    _globalResources = new CommonUIInterface.GlobalResources.GlobalResourceDictionary();
                }
                return _globalResources;
            }
        }

        /// <summary>
        /// Localized strings of the SeldaRen module, created lazily; the labels and message keys
        /// used by the commands below are read from it.
        /// </summary>
        [XmlIgnore]
        protected ResourceDictionary Strings
        {
            get
            {
                if (_Strings == null)
                {
                    _Strings = new I18NResourceDictionary()
                    {
                        ModuleId = "SeldaRen"
                    };
                }
                return _Strings;
            }
        }

        [XmlIgnore]
        IUiTimer _uiTimer;

        ResourceDictionary _globalResources;
        ResourceDictionary _Strings;
        Ii18nManager _i18nManager;
        IEnhancedDataExechange _enhancedDataExechange;
        IEnhancedNotification _enhancedNotification;
        IEnhancedCommandExecution _enhancedCommandExecution;
        IProjectManager _projectMgr;
        IStateMachine _stateMachine;

        /// <summary>
        /// Resolved lazily like UiTimer; each ribbon command queues its work here together with a
        /// callback that reports success or failure.
        /// </summary>
        [XmlIgnore]
        protected IBusyIndicator BusyIndicator
        {
            get
            {
                if (_BusyIndicator == null)
                {
                    _BusyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();
                }
                return _BusyIndicator;
            }
        }
        IBusyIndicator _BusyIndicator;

        [XmlIgnore]
        protected IMsgProvider MsgProvider
        {
            get
            {
                if (_MsgProvider == null)
                {
                    _MsgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
                }
                return _MsgProvider;
            }
        }
        IMsgProvider _MsgProvider;

        /// <summary>
        /// Alle Rack Infos
        /// </summary>
        [XmlIgnore]
        public List<AbstractBlock> RackInfo => _rackInfo;

        /// <summary>
        /// Live rack collection, also observed by the constructor's weak handler.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<IDevice> Racks => _racks;

        /// <summary>
        /// Forces authentication on the current socket and passes the optional credentials through;
        /// Socket must be non-null.
        /// </summary>
        public AuthenticationAttemptResult DoAuthentication(ICredentials credentials = null)
        {
            return Socket.ForceAuthentication(credentials);
        }

        private bool _isMaintenanceMode;

        public bool IsMaintenanceMode
        {
            get { return _isMaintenanceMode; }
            set
            {
                _isMaintenanceMode = value;
                RaisePropertyChanged("IsMaintenanceMode");
            }
        }

        /// <summary>
        /// Reads the status block of every com card and pairs each card with whether the
        /// RS485SBUSACTIVE flag is set. A missing or differently typed block counts as inactive. An
        /// exception from any read ends the loop, and the cards collected so far are returned.
        /// </summary>
        public IEnumerable<Tuple<WendyBaseDevice, bool>> GetComCardsWithActiveState()
        {
            var comCards = GetAllDevice().OfType<WendyBaseDevice<AbstractServiceConfig>>();
            var result = new List<Tuple<WendyBaseDevice, bool>>();
            try
            {
                foreach (var comCard in comCards)
                {
                    var comCardStatus = comCard.EnhancedDataExechange.GetBlock(BlockAddress.COMPONENT_STATUSMANAGER, (byte)1) as WendyComCardStatus;
                    var comCardStatusConst = new ComCardStatusConst();
                    bool activeStatus = false;
                    // Masking keeps only the constant's bits: a flags value containing those bits
                    // plus others still equals the constant after the AND, so other status bits
                    // never affect the result.
                    if (comCardStatus != null
                      && ((comCardStatus.Statusflags & comCardStatusConst.RS485SBUSACTIVE) == comCardStatusConst.RS485SBUSACTIVE))
                    {
                        activeStatus = true;
                    }
                    result.Add(new Tuple<WendyBaseDevice, bool>(comCard, activeStatus));
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Worst config state over all racks and extensions as decided by UiStateAggregator; if the
        /// aggregation throws, Unknown is reported.
        /// </summary>
        [XmlIgnore]
        public CommonDeviceInterface.Device.ConfigStateEnum ConfigState
        {
            get
            {
                try
                {
                    return GenericUIModule.UiStateAggregator.GetWorstState((from x in Devices select x.ConfigState)
                                                                             .Concat(from x in SystemExtensions select x.ConfigState));
                }
                catch
                {
                }
                return CommonDeviceInterface.Device.ConfigStateEnum.Unknown;
            }
        }

        [XmlIgnore]
        public IDeviceType DeviceType
        {
            get
            {
                if (_deviceType == null)
                {
                    _deviceType = new WendySystemType();
                }
                return _deviceType;
            }
        }

        private IDeviceType _deviceType;

        private VirtualDeviceKey _key4Xml;

        /// <summary>
        /// Assigning the key, during ReadXml, cloning or elsewhere, re-raises Key and posts
        /// OnKeyAssignEvent to the state machine.
        /// </summary>
        public VirtualDeviceKey Key4Xml
        {
            get => _key4Xml;
            set
            {
                _key4Xml = value;
                RaisePropertyChanged(nameof(Key));
                StateMachine.OnStateMachineEvent(new OnKeyAssignEvent(value));
            }
        }

        [XmlIgnore]
        public IDeviceKey Key => Key4Xml;

        private OnlineStateEnum _onlineState;

        /// <summary>
        /// State is derived from this value, so both are raised, and the connect, disconnect and
        /// ribbon command states are re-evaluated on the GUI thread.
        /// </summary>
        [XmlIgnore]
        public OnlineStateEnum OnlineState
        {
            get => _onlineState;
            set
            {
                _onlineState = value;
                RaisePropertyChanged(nameof(OnlineState));
                RaisePropertyChanged(nameof(State));
                UpdateEnabledStateOfButtons();
            }
        }

        private object _preView;

        /// <summary>
        /// The preview instance gets no DataContext, unlike the one CreateView builds.
        /// </summary>
        private object CreatePreView()
        {
            return new WendySystemDeviceView();
        }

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
        /// Worst state across racks and extensions, consulted only while online; if the aggregation
        /// throws, OnlineNeedsMaintenance is reported.
        /// </summary>
        [XmlIgnore]
        protected StateEnum InnerState
        {
            get
            {
                try
                {
                    return GenericUIModule.UiStateAggregator.GetWorstState((from x in Devices select x.State)
                                                                     .Concat(from x in SystemExtensions select x.State));
                }
                catch
                {
                }
                return StateEnum.OnlineNeedsMaintenance;
            }
        }

        /// <summary>
        /// Maps the connection phase to a display state, and only Online consults the children. Any
        /// value not listed, such as OnlineError, reaches the final return and shows as
        /// OnlineNeedsMaintenance.
        /// </summary>
        [XmlIgnore]
        public StateEnum State
        {
            get
            {
                switch (OnlineState)
                {
                    case OnlineStateEnum.Maintenance:
                        return StateEnum.OnlineNeedsMaintenance;
                    case OnlineStateEnum.Offline:
                        return StateEnum.Error;
                    case OnlineStateEnum.Authenticating:
                        return StateEnum.Warning;
                    case OnlineStateEnum.Unknown:
                        return StateEnum.Unknown;
                    case OnlineStateEnum.Connecting:
                        return StateEnum.Busy;
                    case OnlineStateEnum.Online:
                        return InnerState;
                }
                return StateEnum.OnlineNeedsMaintenance;
            }
        }

        [XmlIgnore]
        public int StateCardinality => 0;

        object _view;

        /// <summary>
        /// The full view is bound to this instance; View caches it, and CleanUp removes it from the
        /// navigation history.
        /// </summary>
        private object CreateView()
        {
            var ret = new WendySystemDeviceView
            {
                DataContext = this
            };
            return ret;
        }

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

        public bool CanCreateVirtualClone()
        {
            return true;
        }

        /// <summary>
        /// Returns a virtual system with a fresh virtual key and a component-wise copy of
        /// InterfaceVersion, which must therefore be non-null. The returned object holds clones of
        /// every rack that supports cloning; racks that refuse are left out.
        /// </summary>
        public IDevice CreateVirtualClone()
        {
            VirtualDeviceKey key = new VirtualDeviceKey()
            {
                IsVirtual = true,
            };
            var ret = new WendySystemDevice()
            {
                Key4Xml = key,
                InterfaceVersion = new VersionInfo()
                {
                    Major = this.InterfaceVersion.Major,
                    Minor = this.InterfaceVersion.Minor,
                    Build = this.InterfaceVersion.Build,
                    Revision = this.InterfaceVersion.Revision
                }
            };

            foreach (var extension in SystemExtensions)
            {
                if (extension.CanCreateVirtualClone(ret))
                    extension.CreateVirtualClone(ret);
            }
            ret.CleanUp();
            ret = new WendySystemDevice()
            {
                Key4Xml = key,
                InterfaceVersion = new VersionInfo()
                {
                    Major = this.InterfaceVersion.Major,
                    Minor = this.InterfaceVersion.Minor,
                    Build = this.InterfaceVersion.Build,
                    Revision = this.InterfaceVersion.Revision
                }
            };
            // Each copy is added through AddDevice, which gives racks with virtual keys the
            // smallest free RackId and hooks their list-change event.
            var devices = Devices;
            foreach (var device in devices)
            {
                if (device.CanCreateVirtualClone())
                {
                    var copy = device.CreateVirtualClone();
                    ret.AddDevice(copy);
                }
            }
            return ret;
        }

        public void Peak()
        {

        }

        /// <summary>
        /// True only while a user is logged in and holds the FirmwareUpdates_KeySwitch right.
        /// </summary>
        public bool IsUserAllowedToChangeFirmware()
        {
            return HasUserRight(UserRights.FirmwareUpdates_KeySwitch);
        }

        /// <summary>
        /// Replacing the interface first unhooks and disconnects the old one. The new one is then
        /// hooked, gets CheckComPartner as its partner check, and supplies its rack 0, slot 1
        /// connection as Socket. Setting null leaves Socket unchanged, so Disconnect clears it
        /// separately.
        /// </summary>
        [XmlIgnore]
        private IAtgComInterface AtgComInterface
        {
            get
            {
                return _atgComInterface;
            }
            set
            {
                if (_atgComInterface != null)
                {
                    _atgComInterface.OnConnectionEstablished -= AtgComInterface_OnConnectionEstablished;
                    _atgComInterface.Disconnect();
                }
                _atgComInterface = value;
                if (_atgComInterface != null)
                {
                    _atgComInterface.OnConnectionEstablished += AtgComInterface_OnConnectionEstablished;
                    _atgComInterface.VerifyCommunicationPartner = CheckComPartner;
                    Socket = AtgComInterface.GetCardConnection(0, 1);
                }
            }
        }

        IAtgComInterface _atgComInterface = null;

        /// <summary>
        /// Returns null while no interface is attached.
        /// </summary>
        public IAtgSocket GetCardConnection(byte rackNo, byte slotNo)
        {
            if (_atgComInterface != null)
            {
                return _atgComInterface.GetCardConnection(rackNo, slotNo);
            }
            return null;
        }

        /// <summary>
        /// Set hard (user driven) active connection, if set to null, connection is decided by heuristic
        /// </summary>
        public void SetActiveConnection(byte? rackNo, byte? slotNo)
        {
            _activeCCRackNo = rackNo;
            _activeCCSlotNo = slotNo;
            // Recomputes the socket from the stored pair; if either number is null the result is
            // null, which the setter treats as a loss and clears both numbers again.
            ActiveConnectionSocket = GetActiveConnection();
        }

        /// <summary>
        /// Temporaty active connection set by heuristic
        /// </summary>
        private IAtgSocket ActiveConnectionSocket
        {
            get => _activeConnectionSocket;
            // Only a null assignment clears the rack and slot numbers and posts
            // ActiveConnectionChangedEvt; assigning a socket just moves the ConnectionLost hook to
            // it.
            set
            {
                if (_activeConnectionSocket != null)
                {
                    _activeConnectionSocket.ConnectionLost -= _ActiveConnectionSocket_ConnectionLost;
                }
                _activeConnectionSocket = value;
                if (_activeConnectionSocket != null)
                {
                    _activeConnectionSocket.ConnectionLost += _ActiveConnectionSocket_ConnectionLost;
                }
                if (_activeConnectionSocket == null)
                {
                    _activeCCRackNo = null;
                    _activeCCSlotNo = null;
                    StateMachine.OnStateMachineEvent(new ActiveConnectionChangedEvt());
                }
            }
        }

        /// <summary>
        /// Losing the active card link resets it to null, which clears the stored numbers and
        /// informs the state machine.
        /// </summary>
        private void _ActiveConnectionSocket_ConnectionLost(object sender, Exception ex)
        {
            ActiveConnectionSocket = null;
        }

        private byte? _activeCCRackNo;
        private byte? _activeCCSlotNo;

        private IAtgSocket _activeConnectionSocket;

        /// <summary>
        /// Needs an attached interface and both numbers; otherwise returns null.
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
        /// This method and CardWaitDisconnection forward to the interface and do nothing while none
        /// is attached.
        /// </summary>
        public void CardDisconnection(byte rackNo, byte slotNo)
        {
            if (_atgComInterface != null)
            {
                _atgComInterface.CardDisconnection(rackNo, slotNo);
            }
        }

        public void CardWaitDisconnection(byte rackNo, byte slotNo)
        {
            if (_atgComInterface != null)
            {
                _atgComInterface.CardWaitDisconnection(rackNo, slotNo);
            }
        }
        /// <summary>
        /// Decides whether the partner behind an interface belongs to this system. It reads the
        /// info block from rack 0, slot 1 through a temporary data exchange service and builds a
        /// key from module type, 0 and serial number. With no com cards of the three known types
        /// mounted, any partner with a readable info block is accepted. Otherwise a mounted card
        /// must match both the key and the interface version.
        /// </summary>
        private bool CheckComPartner(IAtgComInterface atgComInterface)
        {
            var socket = atgComInterface.GetCardConnection(0, 1);
            var enhancedDataExechange = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
            enhancedDataExechange.Socket = socket;
            var block = enhancedDataExechange.GetBlock(BlockAddress.COMPONENT_INFO, (byte)1);
            // The temporary service is released right after the single read, since only the block
            // is needed.
            enhancedDataExechange.CleanUp();

            Info cardInfoBlk = block as Info;
            // No readable info block means the partner is rejected.
            if (cardInfoBlk == null) return false;

            AtgDeviceKey key = new AtgDeviceKey((byte)cardInfoBlk.Moduletype, 0, cardInfoBlk.Serialnumber);

            var wendyComCardDeviceType = new WendyComCardDeviceType();
            var zalmevanComCardDeviceType = new ZalmevanComCardDeviceType();
            var dixonComCardDeviceType = new DixonComCardDeviceType();

            var mounted = GetAllDevice()
                .Where(x => wendyComCardDeviceType.DeviceTypeEqual(x?.DeviceType)
                    || zalmevanComCardDeviceType.DeviceTypeEqual(x?.DeviceType)
                    || dixonComCardDeviceType.DeviceTypeEqual(x?.DeviceType)).OfType<WendyComCardDevice>();
            // Example: with two mounted cards, the partner passes only if one of them has an equal
            // key and accepts the reported interface version; a system with no such cards passes
            // any partner whose info block was read.
            return mounted.Count() == 0 || mounted.Any(x => key.Equals(x?.Key) && x.CheckInterfaceVersion(cardInfoBlk.Interfaceversion.Major, cardInfoBlk.Interfaceversion.Minor, cardInfoBlk.Interfaceversion.Build, cardInfoBlk.Interfaceversion.Revision));
        }

        /// <summary>
        /// Assigning a different socket moves the CurrentUserChanged and ConnectionLost hooks and
        /// hands the socket to the three protocol services. It also raises CurrentUser and posts
        /// OnConnectionEvent, or OnDisconnectionEvent for null. Assigning the same socket again
        /// does nothing.
        /// </summary>
        [XmlIgnore]
        public IAtgSocket Socket
        {
            get => _socket;
            set
            {
                if (_socket != value)
                {
                    if (_socket != null)
                    {
                        _socket.CurrentUserChanged -= Socket_CurrentUserChanged;
                        _socket.ConnectionLost -= Socket_ConnectionLost;
                    }
                    _socket = value;
                    EnhancedDataExechange.Socket = value;
                    EnhancedNotification.Socket = value;
                    EnhancedCommandExecution.Socket = value;
                    RaisePropertyChanged("CurrentUser");
                    if (_socket != null)
                    {
                        _socket.CurrentUserChanged += Socket_CurrentUserChanged;
                        _socket.ConnectionLost += Socket_ConnectionLost;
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
        /// A lost link clears Socket, which posts the disconnection event.
        /// </summary>
        private void Socket_ConnectionLost(object sender, Exception e)
        {
            Socket = null;
        }

        /// <summary>
        /// When the interface reports an established connection, the rack 0, slot 1 socket is
        /// fetched again; with no interface the socket becomes null.
        /// </summary>
        private void AtgComInterface_OnConnectionEstablished(object sender, EventArgs e)
        {
            Socket = AtgComInterface?.GetCardConnection(0, 1);
        }

        private IAtgSocket _socket;

        /// <summary>
        /// Virtual systems never connect. A verified interface is stored, which also sets Socket,
        /// and the command states are refreshed synchronously on the GUI thread. A rejected partner
        /// returns false and leaves the current interface untouched.
        /// </summary>
        public bool Connect(IAtgComInterface atgComInterface)
        {
            if (!Key.IsVirtual
                && CheckComPartner(atgComInterface))
            {
                AtgComInterface = atgComInterface;
                UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
                {
                    _disconnectDeviceCmd.RaiseCanExecuteChanged();
                    _connectDeviceCmd.RaiseCanExecuteChanged();
                }, false, null);
                // Both names depend on the interface, so bindings are told to re-read them.
                RaisePropertyChanged("ConnectionName");
                RaisePropertyChanged("DisplayName");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing without an interface. Otherwise it disconnects, drops the interface, then
        /// clears Socket so the state machine sees the disconnection, and refreshes commands and
        /// names.
        /// </summary>
        public void Disconnect()
        {
            if (AtgComInterface != null)
            {
                AtgComInterface.Disconnect();
                AtgComInterface = null;
                Socket = null;
                UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
                {
                    _disconnectDeviceCmd.RaiseCanExecuteChanged();
                    _connectDeviceCmd.RaiseCanExecuteChanged();
                }, false, null);
                RaisePropertyChanged("ConnectionName");
                RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Guards Connect against reentry and, through CanConnect, disables the connect command
        /// while it runs; the finally block resets it.
        /// </summary>
        bool executingConnect = false;

        /// <summary>
        /// Connects through the first address of any IP-connectable device that some connector
        /// accepts. It first waits while any such device is in Maintenance; the query is lazy, so
        /// each check reads fresh states. Addresses are tried in device order and connectors in
        /// registration order, and the loop stops at the first success.
        /// </summary>
        public void Connect()
        {
            if (executingConnect)
            {
                return;
            }
            executingConnect = true;
            var devices = GetAllDevice().Where(d => d is IIpConnectable);
            var i = 0;
            // i++ < 10 passes for i from 0 to 9, so there are at most ten 100 ms sleeps, about one
            // second, before connecting anyway.
            while (devices.Any(x => x.OnlineState == OnlineStateEnum.Maintenance) && i++ < 10)
            {
                Thread.Sleep(100);
            }
            var addresses = devices.SelectMany(x => ((IIpConnectable)x).Addresses).ToList();
            var connected = false;
            try
            {
                foreach (var addr in addresses)
                {
                    foreach (var connector in connectors)
                    {
                        if (connector.CanConnect(addr))
                        {
                            try
                            {
                                connector.ConnectTo(addr, null, false);
                                connected = true;
                                break;
                            }
                            catch (AtgPhysicalLayerConnectionException e)
                            {
                                Log.Error(e);
                            }
                        }
                    }
                    if (connected)
                    {
                        break;
                    }
                }
                // If no address worked, the localized failure text and the display name are logged
                // as a warning and shown as an error message.
                if (!connected)
                {
                    var errorMsg = _i18nManager.GetResourceDictionary("SeldaRen")["msgConnectionFailed"] as string;
                    Log.WarnFormat("{0}: {1}", errorMsg, DisplayName);
                    MsgProvider.ShowMsg(string.Format("{0}: {1}", errorMsg, DisplayName), ErrorLevelEnum.Error, 5);
                }        
            }
            catch (AtgTooManyConnectionsException)
            {
                // Too many connections get their own message; any other exception is logged and
                // shown as the generic connection failure.
                MsgProvider.ShowMsg(_i18nManager.GetResourceDictionary("SeldaRen")["msgConnectionFailedTooMany"], ErrorLevelEnum.Error);
            }
            catch (Exception e)
            {
                Log.Error(e, e);
                MsgProvider.ShowMsg(_i18nManager.GetResourceDictionary("SeldaRen")["msgConnectionFailed"], ErrorLevelEnum.Error);
            }
            finally
            {
                executingConnect = false;
            }
        }

        [XmlIgnore]
        public bool IsMarked => false;

        [XmlIgnore]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Display name plus the connection name in brackets when it has visible text; a system S
        /// on connection C shows "S [C]", and without a connection only "S".
        /// </summary>
        [XmlIgnore]
        public object Headline1 => DisplayName + (!string.IsNullOrWhiteSpace(ConnectionName) ? " [" + ConnectionName + "]" : "");

        bool _isExpanded;

        public void GetsActiveView(bool active)
        {
        }

        [XmlIgnore]
        public ObservableCollection<IWendySystemExtension> SystemExtensions => _systemExtensions;

        [XmlIgnore]
        public ReadOnlyObservableCollection<IDevice> Devices => _racks_readOnly;

        /// <summary>
        /// Notifies listeners, then rebuilds the status watchers from the current device tree.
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
        /// Services come from the first ServiceListViewModel extension; the result is null when
        /// there is none, which CleanUp tolerates.
        /// </summary>
        public IEnumerable<IWendyService> GetAllServices()
        {
            return SystemExtensions?.OfType<Services.ServiceListViewModel>().FirstOrDefault()?.Services;
        }

        /// <summary>
        /// Searches only the top-level racks, not the devices inside them; returns null when no key
        /// matches.
        /// </summary>
        public IDevice GetDevice(IDeviceKey key)
        {
            return Racks.FirstOrDefault(x => x.Key.Equals(key));
        }

        /// <summary>
        /// Returns the given level followed by the subtree of each container in turn; for racks R1
        /// and R2 holding cards a and b, the order is R1, R2, a, b. Recursion into containers
        /// happens at the call, while items are read when the result is enumerated.
        /// </summary>
        private IEnumerable<IDevice> Traverse(IEnumerable<IDevice> tree)
        {
            IEnumerable<IDevice> ret = tree;
            foreach (var node in tree.OfType<IDeviceContainer>())
            {
                ret = ret.Concat(Traverse(node.Devices));
            }
            return ret;
        }

        public IEnumerable<IDevice> GetAllDevice()
        {
            return Traverse(Devices);
        }

        public void RemoveDevice(IDeviceKey key)
        {
            RemoveDevice(GetDevice(key));
        }

        /// <summary>
        /// Only racks are handled. The list-change hook is removed only if the rack was in Racks,
        /// but DeviceListChanged and the watch list refresh fire for any rack passed in.
        /// </summary>
        public void RemoveDevice(IDevice device)
        {
            if (device is IWendyRack rack)
            {
                if (Racks.Remove(rack))
                {
                    rack.DeviceListChanged -= Rack_DeviceListChanged;
                }
                RaiseDeviceListChanged();
            }
        }

        /// <summary>
        /// Devices that are not racks are ignored. Each added rack is hooked so changes inside it
        /// bubble up, and listeners are notified.
        /// </summary>
        public void AddDevice(IDevice device)
        {
            if (device is IWendyRack rack)
            {
                if (rack.Key.IsVirtual)
                {
                    // A virtual rack gets the smallest unused RackId from 1: with ids 1, 2 and 4
                    // it becomes 3. The search stops at 100, so 100 is assigned when 1 through 99
                    // are all taken.
                    var ids = Racks.OfType<IWendyRack>().Select(x => x.RackId).ToList();
                    byte next = 1;
                    while (ids.Contains(next) && next < 100) { ++next; };
                    rack.RackId = next;
                }
                Racks.Add(rack);
                rack.DeviceListChanged += Rack_DeviceListChanged;
                RaiseDeviceListChanged();
            }            
        }

        /// <summary>
        /// Device changes inside any rack surface as this system's DeviceListChanged, which also
        /// rebuilds the watch list.
        /// </summary>
        private void Rack_DeviceListChanged(object sender, EventArgs e)
        {
            RaiseDeviceListChanged();
        }

        static bool IsRackAddable(IRackDevice rack)
        {
            // A rack can be added only if none of its devices is a com card of another type than
            // this system's classic com card (A6500CC).
            return rack.GetAllDevice().OfType<IComCardDeviceType>().All(x => x.ComCardDeviceType == ComCardDeviceType.A6500CC);
        }

        /// <summary>
        /// Holds only racks whose virtual flag matches this system's and that pass IsRackAddable.
        /// </summary>
        public bool CanHold(IDevice device)
        {
            return device is IWendyRack rack && Key.IsVirtual == rack.Key.IsVirtual && IsRackAddable(rack);
        }

        /// <summary>
        /// Tears down in this order: stops finalization, disconnects, clears the watchers on the
        /// GUI thread, then cleans every device, service and extension implementing ICleanUp. After
        /// that it disposes the developer-mode subscription, unhooks the active socket, cleans the
        /// data exchange service and drops the view from navigation history.
        /// </summary>
        public void CleanUp()
        {
            GC.SuppressFinalize(this);
            Disconnect();

            UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
            {
                Watcher?.Clear();
            }, false);
            var devicesToCleanUp = GetAllDevice()?.OfType<ICleanUp>();
            if (devicesToCleanUp != null)
            {
                foreach (var item in devicesToCleanUp)
                {
                    item.CleanUp();
                }
            }
            var servicesToCleanUp = GetAllServices()?.OfType<ICleanUp>();
            if (servicesToCleanUp != null)
            {
                foreach (var item in servicesToCleanUp)
                {
                    item.CleanUp();
                }
            }
            var extensionsToCleanUp = SystemExtensions?.OfType<ICleanUp>();
            if (extensionsToCleanUp != null)
            {
                foreach (var item in extensionsToCleanUp)
                {
                    item.CleanUp();
                }
            }

            devModeChangeSubscription?.Dispose();

            if (_activeConnectionSocket != null)
            {
                _activeConnectionSocket.ConnectionLost -= _ActiveConnectionSocket_ConnectionLost;
            }

            EnhancedDataExechange?.CleanUp();

            // Passes the cached view, which is null if View was never read.
            ServiceLocator.Current.GetInstance<INavigationManager>().RemoveFromHistory(_view);
        }

        private readonly ObservableCollection<IWendySystemExtension> _systemExtensions = new ObservableCollection<IWendySystemExtension>();

        /// <summary>
        /// Assigned once in the constructor as a wrapper over _racks.
        /// </summary>
        private ReadOnlyObservableCollection<IDevice> _racks_readOnly;

        private void InitDeleteItem()
        {
            _deleteItemCmd = new DelegateCommand(Delete, CanDelete);
        }

        /// <summary>
        /// Removes this system from its parent in the current project, then cleans it up; CanDelete
        /// always allows it.
        /// </summary>
        private void Delete()
        {
            if (CanDelete())
            {
                ProjectMgr.CurrentProject.GetParent(this).RemoveDevice(this);
                this.CleanUp();
            }
        }

        private bool CanDelete()
        {
            return true;
        }

        [XmlIgnore]
        public ICommand DeleteItemCmd => _deleteItemCmd;

        DelegateCommand _deleteItemCmd;

        public XmlSchema GetSchema() { return (null); }

        public void ReadXml(XmlReader reader)
        {
            var interfaceVersionStr = reader.GetAttribute("InterfaceVersion");
            if (!string.IsNullOrEmpty(interfaceVersionStr) && Version.TryParse(interfaceVersionStr, out var version))
            {
                this.InterfaceVersion = new VersionInfo
                {
                    Major = (short)version.Major,
                    Minor = (ushort)version.Minor,
                    Revision = (ushort)version.Revision,
                    Build = (ushort)version.Build
                };
            }
            else
            {
                this.InterfaceVersion = new VersionInfo
                {
                    Major = 1,
                    Minor = 0,
                    Revision = 0,
                    Build = 0
                };
            }
            // Moves into the system element, which is why the attribute had to be read first.
            reader.ReadStartElement();
            XmlSerializer virtualKeySerializer = new XmlSerializer(typeof(VirtualDeviceKey));
            if (reader.IsStartElement("VirtualDeviceKey"))
            {
                Key4Xml = virtualKeySerializer.Deserialize(reader) as VirtualDeviceKey;
            }
            // A reader with no current node has nothing more to give, so the rack loop and the
            // closing element are skipped.
            if (reader.NodeType == XmlNodeType.None)
            {
                return;
            }

            // the known type serializer is incompatible with abstract classes. Make your
            // XML in a "stable" format.
            while (reader.IsStartElement("Rack"))
            {
                String fullName = reader.GetAttribute("FullName");
                System.Type type = null;
                // Searches every loaded assembly; the first concrete IWendyRack type with that
                // name wins, and an unknown name aborts loading with InvalidOperationException.
                foreach (Assembly currentAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var candidate = currentAssembly.GetType(fullName);
                    if (candidate != null && !candidate.IsAbstract && typeof(IWendyRack).IsAssignableFrom(candidate))
                    {
                        type = candidate;
                        break;
                    }
                }
                if (type == null)
                {
                    throw new InvalidOperationException(string.Format("Unsupported rack type '{0}'.", fullName));
                }
                XmlSerializer serializer = new XmlSerializer(type);

                // Enters the wrapper, deserializes the single rack inside, then leaves the
                // wrapper.
                reader.ReadStartElement("Rack");
                AddDevice(serializer.Deserialize(reader) as IDevice);
                reader.ReadEndElement();
            }
            // Closes the system element opened by ReadStartElement.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // The attribute is written before any child element. Without a version none is
            // written, and ReadXml later falls back to 1.0.0.0.
            if (InterfaceVersion != null)
            {
                var interfaceVersion = new Version(InterfaceVersion.Major, InterfaceVersion.Minor, InterfaceVersion.Build, InterfaceVersion.Revision);
                writer.WriteAttributeString("InterfaceVersion", interfaceVersion.ToString());
            }
            XmlSerializer virtualKeySerializer = new XmlSerializer(typeof(VirtualDeviceKey));
            virtualKeySerializer.Serialize(writer, Key4Xml);
            foreach (var rack in Racks)
            {
                writer.WriteStartElement("Rack");
                // The runtime type name lets ReadXml find the concrete class, which XmlSerializer
                // needs in order to deserialize.
                writer.WriteAttributeString("FullName", rack.GetType().FullName);

                System.Type t = rack.GetType();
                XmlSerializer serializer = new XmlSerializer(t);
                serializer.Serialize(writer, rack);

                writer.WriteEndElement();
            }
        }

        private void InitConnectableDevice()
        {
            _disconnectDeviceCmd = new DelegateCommand(Disconnect, CanDisconnect);
            _connectDeviceCmd = new DelegateCommand(Connect, CanConnect);
        }

        /// <summary>
        /// Disconnect is offered only with an interface attached, when IsConnectedViaFtdi reports
        /// false, and in the online, online-error, connecting or authenticating phase.
        /// </summary>
        private bool CanDisconnect()
        {
            return AtgComInterface != null && !IsConnectedViaFtdi() && (OnlineState == OnlineStateEnum.Online || OnlineState == OnlineStateEnum.OnlineError || OnlineState == OnlineStateEnum.Connecting || OnlineState == OnlineStateEnum.Authenticating);
        }

        /// <summary>
        /// Connect is offered for real systems that are not already connecting and either have no
        /// interface or are offline.
        /// </summary>
        private bool CanConnect()
        {
            return !executingConnect && !Key.IsVirtual && (AtgComInterface == null || OnlineState == OnlineStateEnum.Offline);
        }

        [XmlIgnore]
        public ICommand DisconnectDeviceCmd => _disconnectDeviceCmd;

        [XmlIgnore]
        public ICommand ConnectDeviceCmd => _connectDeviceCmd;

        DelegateCommand _disconnectDeviceCmd;
        DelegateCommand _connectDeviceCmd;

        [XmlIgnore]
        public string ConnectionName => AtgComInterface?.ConnectionName;

        ObservableCollection<WendyDeviceStatusWatcher> watcher = new ObservableCollection<WendyDeviceStatusWatcher>();

        [XmlIgnore]
        public ObservableCollection<WendyDeviceStatusWatcher> Watcher
        {
            get { return watcher; }
        }

        /// <summary>
        /// Rebuilds one watcher per base device in the whole tree; the lock keeps concurrent
        /// rebuilds from interleaving.
        /// </summary>
        void UpdateWatchList()
        {
            lock (watcher)
            {
                watcher.Clear();
                foreach (var wendyDevice in GetAllDevice().OfType<WendyBaseDevice>())
                {
                    watcher.Add(new WendyDeviceStatusWatcher(wendyDevice, this));
                }
            }
        }

        [XmlIgnore]
        public bool IsPwdProtected
        {
            get { return _isPwdProtected; }
            set
            {
                _isPwdProtected = value;
                RaisePropertyChanged(nameof(IsPwdProtected));
                // The reset command exists only after the ribbon items are built, hence the null
                // check.
                if (_resetPasswordCmd != null)
                {
                    _resetPasswordCmd.RaiseCanExecuteChanged();
                }
            }
        }
        bool _isPwdProtected;

        /// <summary>
        /// Builds the time, password, reset and license buttons together with their commands.
        /// Orders 2000, 2100 and 2200 place the first three, and the license item keeps its default
        /// order. The commands exist only after this runs, so the refresh code checks them for
        /// null.
        /// </summary>
        protected IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
        {
            List<RibbonItem> items = new List<RibbonItem>();

            var icoSetTime = GlobalResources["ico_set_time"] as ImageSource;

            _setTimeCmd = new DelegateCommand(SetTime, CanSetTime);
            RibbonSingleItem itemSetTime = new I18nRibbonItem("SeldaRen", "lblSetTime", _setTimeCmd, icoSetTime)
            {
                Order = 2000
            };
            items.Add(itemSetTime);

            var icoSetPw = GlobalResources["ico_set_password"] as ImageSource;

            _setPasswordCmd = new DelegateCommand(SetPassword, CanSetPassword);
            RibbonSingleItem itemSetPw = new I18nRibbonItem("SeldaRen", "lblSetPassword", _setPasswordCmd, icoSetPw)
            {
                Order = 2100
            };
            items.Add(itemSetPw);


            var icoResetPw = GlobalResources["ico_reset_pasword"] as ImageSource;

            _resetPasswordCmd = new DelegateCommand(ResetPassword, CanResetPassword);
            RibbonSingleItem itemResetPw = new I18nRibbonItem("SeldaRen", "lblResetPassword", _resetPasswordCmd, icoResetPw)
            {
                Order = 2200
            };
            items.Add(itemResetPw);

            var icoSetLicense = GlobalResources["ico_certificate_key"] as ImageSource;

            _setLicenseCmd = new DelegateCommand(SetLicense, CanSetLicense);
            RibbonSingleItem itemSetLicense = new I18nRibbonItem("SeldaRen", "lblSetLicense", _setLicenseCmd, icoSetLicense);
            items.Add(itemSetLicense);
            return items;
        }

        private IEnumerable<RibbonItem> _additionalRibbonItems;
        /// <summary>
        /// Built on the first read once InterfaceVersion is set, then cached; before that it
        /// returns null. Later version changes raise the property but reuse the cached list.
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
        /// Re-evaluates every command's enablement synchronously on the GUI thread; the ribbon
        /// commands may still be null.
        /// </summary>
        private void UpdateEnabledStateOfButtons()
        {
            UiTaskHandler.UiTaskHandler.DoInGUISync(() =>
            {
                _disconnectDeviceCmd.RaiseCanExecuteChanged();
                _connectDeviceCmd.RaiseCanExecuteChanged();
                _setTimeCmd?.RaiseCanExecuteChanged();
                _setLicenseCmd?.RaiseCanExecuteChanged();
                _resetPasswordCmd?.RaiseCanExecuteChanged();
                _setPasswordCmd?.RaiseCanExecuteChanged();
            }, false);
        }

        /// <summary>
        /// Needs an online system and the AdminWrite right of the current user.
        /// </summary>
        private bool CanSetTime()
        {
            return OnlineState == OnlineStateEnum.Online && HasUserRight(UserRights.AdminWrite);
        }

        /// <summary>
        /// Queues the time command as a busy task titled with the localized label; SetTimeCallback
        /// reports the outcome.
        /// </summary>
        private void SetTime()
        {
            BusyIndicator.QueueBusyTask(SetTimeTask, SetTimeCallback, Strings["lblSetTime"] as string);
        }

        /// <summary>
        /// Sends the current local time converted to UTC, with no credentials.
        /// </summary>
        private object SetTimeTask(ITaskInfo t)
        {
            var cmd = new Commands.SetTime(DateTime.Now.ToUniversalTime());
            EnhancedCommandExecution.ExcuteCmd(cmd, null);
            return null;
        }

        /// <summary>
        /// ex is null on success: failures are shown and logged, and success is shown as info.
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

        /// <summary>
        /// Unlike time and license, no user right is checked here, only the online state.
        /// </summary>
        private bool CanSetPassword()
        {
            return OnlineState == OnlineStateEnum.Online;
        }

        /// <summary>
        /// Shared by set and reset: holds the password sent as credentials by the next queued
        /// password task, written just before that task is queued.
        /// </summary>
        private string _password = "";

        /// <summary>
        /// Asks for the old and new password. On Ok the old password becomes the credentials and a
        /// SetPassword command holding both is queued; Cancel does nothing.
        /// </summary>
        private void SetPassword()
        {
            var msgProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
            var result = msgProvider.ShowModalMsg<View.PasswordChangeObj>(Strings["lblEnterPassword"] as string, new View.ChangePasswortDialog(IsPwdProtected), ButtonSetEnum.OkCancel, ErrorLevelEnum.Info);
            if (result.Item1 == ResultEnum.Ok)
            {
                _password = result.Item2.OldPassword;
                BusyIndicator.QueueBusyTask(new SetPassword(result.Item2.OldPassword, result.Item2.NewPassword), SetPasswordTask, SetPasswordCallback, Strings["lblSetPassword"] as string, false, false);
            }
        }

        /// <summary>
        /// Runs the queued command authenticated with the password stored in _password.
        /// </summary>
        private object SetPasswordTask(ITaskInfo t, SetPassword cmd)
        {
            EnhancedCommandExecution.ExcuteCmd(cmd, new PasswordOnlyCredentials(_password));
            return null;
        }

        private void SetPasswordCallback(Exception ex, object result)
        {
            if (ex != null)
            {
                MsgProvider.ShowMsg(DisplayName, Strings["msgSetPasswordFailed"] as string, ErrorLevelEnum.Error, 5);
                Log.Error(ex, ex);
            }
            else
            {
                MsgProvider.ShowMsg(DisplayName, Strings["msgSetPasswordOk"] as string, ErrorLevelEnum.Info);
            }
        }

        /// <summary>
        /// False without an interface; otherwise the interface decides.
        /// </summary>
        public bool IsConnectedViaFtdi()
        {
            return _atgComInterface != null && _atgComInterface.IsConnectedViaFtdi();
        }

        private bool CanResetPassword()
        {
            return IsPwdProtected && OnlineState == OnlineStateEnum.Online;
        }

        /// <summary>
        /// When IsConnectedViaFtdi reports true the dialog is skipped and the command is queued at
        /// once. Otherwise the entered password serves as both the credential and the old password
        /// of the queued SetPassword command.
        /// </summary>
        private void ResetPassword()
        {
            var msgProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
            var result = IsConnectedViaFtdi() ? new Tuple<ResultEnum, string>(ResultEnum.Ok, "") : msgProvider.ShowModalMsg<string>(Strings["lblEnterPassword"] as string, new EnterPasswordDialog(), ButtonSetEnum.OkCancel, ErrorLevelEnum.Info);
            if (result.Item1 == ResultEnum.Ok)
            {
                _password = result.Item2;
                BusyIndicator.QueueBusyTask(new SetPassword(result.Item2, ""), ResetPasswordTask, ResetPasswordCallback, Strings["lblResetPassword"] as string, false, false);
            }
        }

        private object ResetPasswordTask(ITaskInfo t, Commands.SetPassword cmd)
        {
            EnhancedCommandExecution.ExcuteCmd(cmd, new PasswordOnlyCredentials(_password));
            return null;
        }

        private void ResetPasswordCallback(Exception ex, object result)
        {
            if (ex != null)
            {
                MsgProvider.ShowMsg(DisplayName, Strings["msgResetPasswordFailed"] as string, ErrorLevelEnum.Error, 5);
                Log.Error(ex, ex);
            }
            else
            {
                MsgProvider.ShowMsg(DisplayName, Strings["msgResetPasswordOk"] as string, ErrorLevelEnum.Info);
            }
        }


        /// <summary>
        /// Needs an online system and the ManageLicense right.
        /// </summary>
        private bool CanSetLicense()
        {
            return OnlineState == OnlineStateEnum.Online && HasUserRight(UserRights.ManageLicense);
        }

        /// <summary>
        /// Offers every license-applicable device in the tree. On Ok the license text and the
        /// socket of the card chosen in the dialog are queued together.
        /// </summary>
        private void SetLicense()
        {
            var msgProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
            var setLicenseDialog = new SyvaTec.License.EnterLicenseDialog { DataContext = new SyvaTec.License.EnterLicenseViewmodel() };
            setLicenseDialog.Viewmodel.AvailableComcards = GetAllDevice().OfType<ILicenseApplicableDevice>();
            var result = msgProvider.ShowModalMsg<string>(Strings["lblSetLicense"] as string, setLicenseDialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.Info);
            if (result.Item1 == ResultEnum.Ok)
            {
                BusyIndicator.QueueBusyTask(Tuple.Create<IWendyCommand, IAtgSocket>(new SetLicense(result.Item2), setLicenseDialog.Viewmodel.SelectedComcard.AtgSocket), SetLicenseTask, SetLicenseCallback, Strings["lblSetLicense"] as string, false, false);
            }
        }

        /// <summary>
        /// Uses a fresh command execution instance bound to the chosen card's socket, so the
        /// system's own service keeps its socket.
        /// </summary>
        private object SetLicenseTask(ITaskInfo t, Tuple<IWendyCommand, IAtgSocket> cmd)
        {
            var enhancedCommandExecution = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();
            enhancedCommandExecution.Socket = cmd.Item2;
            enhancedCommandExecution.ExcuteCmd(cmd.Item1, null);
            return null;
        }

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

        DelegateCommand _setTimeCmd;
        DelegateCommand _resetPasswordCmd;
        DelegateCommand _setPasswordCmd;
        DelegateCommand _setLicenseCmd;

        GenericUIModule.ViewModels.StatusRootObserver _statusRootObserver = new GenericUIModule.ViewModels.StatusRootObserver();

        protected GenericUIModule.ViewModels.StatusRootObserver StatusRootObserver => _statusRootObserver;

        GenericUIModule.ViewModels.AbstractStatusElement _statusRoot;

        /// <summary>
        /// The observer gets the same root; the constructor's password-flag registration depends on
        /// it.
        /// </summary>
        [XmlIgnore]
        public GenericUIModule.ViewModels.AbstractStatusElement StatusRoot
        {
            get { return _statusRoot; }
            set { _statusRoot = value; _statusRootObserver.StatusRoot = value; RaisePropertyChanged(nameof(StatusRoot)); }
        }

        /// <summary>
        /// Static: developer mode is one flag shared by every system instance.
        /// </summary>
        private static bool _devModeActive = false;

        /// <summary>
        /// Virtual systems accept a rack type whose preview passes IsRackAddable. In developer mode
        /// any system also accepts a whole system that the copy helper approves.
        /// </summary>
        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            if (Key.IsVirtual)
            {
                if (typeof(IRackDevice).IsAssignableFrom(dropType))
                {
                    if (IsRackAddable(dropObjPreview as IRackDevice))
                    {
                        return true;
                    }
                }
            }

            if (DevModeActive)
            {
                if (CopySystemHelper.SystemCopyIsPossible(dropObjPreview as WendySystemDevice, this))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors AcceptsDrop, but the system copy is checked without looking at developer mode; a
        /// rack dropped on a virtual system is added as the object itself.
        /// </summary>
        public void Drop(object dropObj)
        {
            if (Key.IsVirtual)
            {
                if (dropObj is IRackDevice)
                {
                    AddDevice(dropObj as IRackDevice);
                }
            }
            if (CopySystemHelper.SystemCopyIsPossible(dropObj as WendySystemDevice, this))
            {
                CopySystemHelper.PasteSystem(dropObj as WendySystemDevice, this);
            }
        }

        public bool DevModeActive
        {
            get { return _devModeActive; }
            set
            {
                _devModeActive = value;
                RaisePropertyChanged(nameof(DevModeActive));
            }
        }

        /// <summary>
        /// Real systems can only be copied out; virtual ones may also be moved.
        /// </summary>
        public DragDropEffects DragSupport
        {
            get
            {
                if (!Key.IsVirtual)
                {
                    return DragDropEffects.Copy;
                }
                return DragDropEffects.Copy | DragDropEffects.Move;
            }
        }

        public Type DragType
        {
            get => GetType();
        }

        /// <summary>
        /// Moving a virtual system detaches it from its parent and hands over the instance itself.
        /// Every other case, including every drag of a real system, hands over a virtual clone.
        /// </summary>
        public object GetDragObject(DragDropEffects effects)
        {
            if (Key.IsVirtual)
            {
                switch (effects)
                {
                    case DragDropEffects.Move:
                        var container = _projectMgr.CurrentProject.GetParent(this);
                        if (container != null)
                        {
                            container.RemoveDevice(this);
                        }
                        return this;
                    case DragDropEffects.Copy:
                    default:
                        return CreateVirtualClone();
                }
            }
            return CreateVirtualClone();
        }

        /// <summary>
        /// The preview is the source itself, which AcceptsDrop then inspects.
        /// </summary>
        public object GetDragObjectPreview(DragDropEffects effects)
        {
            return this;
        }

        /// <summary>
        /// Clipboard content is accepted only by virtual systems, and only for cloneable racks that
        /// pass IsRackAddable.
        /// </summary>
        public bool AcceptsObject(object obj)
        {
            if (Key.IsVirtual)
            {
                if (obj is IRackDevice rack)
                {
                    if (rack.CanCreateVirtualClone() && IsRackAddable(rack))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a virtual clone, so the clipboard object itself is not inserted.
        /// </summary>
        public void Paste(object obj)
        {
            if (Key.IsVirtual && obj != null && obj is IRackDevice)
            {
                AddDevice((obj as IRackDevice).CreateVirtualClone());
            }
        }

        public object Copy()
        {
            return CreateVirtualClone();
        }

        /// <summary>
        /// True when T is SystemInventoryReportSource or a type it derives from or implements.
        /// </summary>
        public bool IsSupportedReportType<T>() where T : IReportSource
        {
            return typeof(T).IsAssignableFrom(typeof(SystemInventoryReportSource));
        }

        /// <summary>
        /// Collects one inventory row per base device that is not a rack. The connection string
        /// joins the hosts of all IP-connectable devices, so hosts A and B give "A / B". An
        /// unsupported T yields default.
        /// </summary>
        public T GetReportData<T>() where T : IReportSource
        {
            if (typeof(T).IsAssignableFrom(typeof(SystemInventoryReportSource)))
            {
                var items = new List<SystemInventoryItem>();

                var conv = new GenericUIModule.Views.Converter.HwRevisionConverter();

                foreach (var device in GetAllDevice().Where(d => !(d is IWendyRack)).OfType<WendyBaseDevice>())
                {
                    Info info = null;
                    ServiceGlobal global = null;
                    // Blocks are read only in the online, connecting or online-error phase;
                    // otherwise the row gets placeholders: "-" for texts, -1 for runtime and
                    // uptime, and -1000 for temperature.
                    if (device.OnlineState == OnlineStateEnum.Online || device.OnlineState == OnlineStateEnum.Connecting || device.OnlineState == OnlineStateEnum.OnlineError)
                    {
                        // A failed read is logged and leaves the row with placeholders instead of
                        // aborting the report.
                        try
                        {
                            info = device.EnhancedDataExechange.GetBlock(BlockAddress.COMPONENT_INFO, (byte)1) as Info;
                            global = device.EnhancedDataExechange.GetBlock(BlockAddress.COMPONENT_SERVICE, (byte)2) as ServiceGlobal;
                        }
                        catch (Exception e)
                        {
                            Log.Error(e, e);
                        }

                    }

                    // Firmware and bootloader versions are printed as four dot-separated parts,
                    // such as 3.1.0.7. The configuration version comes from the device's BsonRoot
                    // when present.
                    items.Add(new SystemInventoryItem()
                    {
                        Rack = device.RackNo,
                        Slot = device.SlotNo,
                        Type = device.DeviceType.DisplayName,
                        Serial = info != null ? info.Serialnumber : "-",
                        FW = info != null ? $"{ info.Softwareversion.Major}.{ info.Softwareversion.Minor}.{ info.Softwareversion.Build}.{ info.Softwareversion.Revision}" : "-",
                        BL = info != null ? $"{ info.Bootloaderversion.Major}.{ info.Bootloaderversion.Minor}.{ info.Bootloaderversion.Build}.{ info.Bootloaderversion.Revision}" : "-",
                        HW = info != null ? conv.Convert(new object[] { info.Hardwareversion ,0,0,0}, null, null, null) as string : "-",
                        
                        Runtime = global != null ? (float)global.Workhours : -1f,
                        Uptime = global != null ? (float)global.Uptime : -1f,
                        MaxTemp = global != null ? global.Maxtemperature : -1000f,
                        ConfigVersion = device.BsonRoot != null ? device.BsonRoot.GetElementValueOrFallback<string>("GUI.CardInfo.ConfigurationVersion.C", "-") : "-"
                    });
                }
                var inv = new SystemInventoryReportSource(items);
                var connString = this.GetAllDevice().Where(d => d is IIpConnectable).SelectMany(x => ((IIpConnectable)x).Addresses).Select(x => x.Host).ToList();
                inv.ConnectionString = string.Join(" / ", connString);
                return (T)(object)inv;
            }
            return default;
        }

        private void Socket_CurrentUserChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(CurrentUser));
        }

        /// <summary>
        /// Null when there is no socket, in which case HasUserRight returns false.
        /// </summary>
        public IUserInfo CurrentUser => Socket?.CurrentUser;

        /// <summary>
        /// Rights changes only affect command enablement here; being virtual, derived classes can
        /// extend it.
        /// </summary>
        public virtual void OnCurrentUserRightsChanged()
        {
            UpdateEnabledStateOfButtons();
        }

        public bool HasUserRight(UserRights rightToCheck)
        {
            if (CurrentUser?.HasRightTo(rightToCheck) == true)
                return true;

            return false;
        }


        /// <summary>
        /// Picks the first com card with the active flag and the first without it. Each gets its
        /// own data exchange service bound to that card's socket, and both are passed with their
        /// slot numbers to the log helper; a missing card is passed as null.
        /// </summary>
        public Task GetExportMaintenanceDataTask(string fileName)
        {
            IEnhancedDataExechange firstStillAlive = null;
            IEnhancedDataExechange lastStillAlive = null;
            var devices = this.GetComCardsWithActiveState();
            var firstAlive = devices.FirstOrDefault(x => x.Item2);
            if(firstAlive != null)
            {
                firstStillAlive = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
                firstStillAlive.Socket = GetCardConnection(firstAlive.Item1.RackNo, firstAlive.Item1.SlotNo);
            }
            var lastAlive = devices.FirstOrDefault(x =>  !x.Item2);
            if(lastAlive != null)
            {
                lastStillAlive = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
                lastStillAlive.Socket = GetCardConnection(lastAlive.Item1.RackNo, lastAlive.Item1.SlotNo);
            }

            return Services.SystemLog.SystemLogExtensionExtended.LogEventHelper.WriteDevSystemInfoToFile(firstStillAlive, firstAlive?.Item1?.SlotNo, lastStillAlive, lastAlive?.Item1?.SlotNo, fileName, this);
        }

        public SystemProgramState CurrentSystemProgramState => SystemProgramState.Unknown;

        public SystemDeviceType SystemDeviceType => SystemDeviceType.SystemForA6500CC;
    }
}
