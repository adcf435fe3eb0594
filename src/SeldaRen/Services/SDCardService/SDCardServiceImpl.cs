/*
 * Connects one device system's SD card to the UI and drives it through a state machine. The
 * communication services are resolved from the service locator, and their notifications and socket
 * changes are turned into typed state machine events. The class also exposes a tree of FileNode
 * items for navigation, and its State combines the system's online state with the WrongSdCardType
 * and SdCardNotFound flags. Order matters in the constructor: services and the state machine must
 * exist before Key is assigned. Expanding the node or activating its view asks for the snapshot
 * folder listing, and the listing's callback rebuilds the tree through IFolderExtension.Update.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.Navigation;
using CommonUIInterface.UiTimer;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;
using CommonUIInterfaces.UiMessages;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using SeldaRen.SdCardEvents;
using SeldaRen.Services.SDCardService.StateMaschine;

namespace SeldaRen.Services.SDCardService
{
    public class SDCardServiceImpl : Prism.Mvvm.BindableBase, IWendySystemExtension, INotifyPropertyChanged, IAdditionalRibbonItems, IFolder, ISelectedDevice, IMainRegionViewModel, INavigationNode, ILoggedInUser, ICleanUp
    {
        public IWendySystem System { get; set; }
        /// <summary>
        /// Virtual clones are never supported. CreateVirtualClone returns null to match, so a
        /// caller that skips this check gets null.
        /// </summary>
        public bool CanCreateVirtualClone(IWendySystem parent)
        {
            return false;
        }

        public IWendySystemExtension CreateVirtualClone(IWendySystem parent)
        {
            return null;
        }

        /// <summary>
        /// Offline gives NA whatever the flags are. When online, WrongSdCardType wins over
        /// SdCardNotFound: both true gives Error, only SdCardNotFound gives Invalid, and neither
        /// gives NA. The two flag setters raise "State", but nothing here raises it when
        /// System.OnlineState changes.
        /// </summary>
        public StateEnum State => System.OnlineState != OnlineStateEnum.Offline ?
            (WrongSdCardType ? StateEnum.Error : (SdCardNotFound ? StateEnum.Invalid  : StateEnum.NA) ) : StateEnum.NA;

        public ConfigStateEnum ConfigState => ConfigStateEnum.NotAvailable;
        public ObservableCollection<FileNode> FileNodes { get; } = new ObservableCollection<FileNode>();
		
        public SDCardServiceImpl(IWendySystem system)
        {
            // These must run before Key is assigned below. The Key setter sends OnKeyAssignEvent,
            // and OnStateMachineEvent quietly drops events while stateMaschine is still null.
            // Notifications arriving between InitCommunicationServices and InitStateMaschine are
            // dropped the same way.
            InitUsefullServices();
            InitCommunicationServices();
            InitStateMaschine();

            this.System = system;
            this.Key = CreateKey(system);
            this.DisplayName = PropertyHelper.GetLocalizedString("lblSdCard", "SeldaRen");
            // Re-applies DisplayName when the language changes. The initial text comes from the
            // "SeldaRen" dictionary, but updates come from "SharedDictionaries_Gobal", so
            // the key must exist in both.
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", "lblSdCard", (x) => x.DisplayName);
            i18nString = new I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" };
        }

        /// <summary>
        /// The key is built from the system's key plus a fixed tag, so each system gets its own SD
        /// card key. SDFile.StorageKey uses its string form as a path prefix.
        /// </summary>
        protected IDeviceKey CreateKey(IWendySystem system)
        {
            return new PseudoKey(system.Key, "SDCardService");
        }

		protected I18NResourceDictionary i18nString;
        public const string ServiceName = "SDService";

        private string _displayName;

        /// <summary>
        /// Setting this also raises Headline1, because Headline1 just returns DisplayName.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("Headline1");
            }
        }

        /// <summary>
        /// Only wraps the timestamp in OnUpdateRequestedEvent. What happens next is up to whichever
        /// state receives it.
        /// </summary>
        public void UpdateData(DateTime timestamp)
        {
            OnStateMachineEvent(new OnUpdateRequestedEvent(timestamp));
        }

        private IDeviceKey _key;

        /// <summary>
        /// Each assignment sends the new key to the state machine. No PropertyChanged is raised for
        /// Key.
        /// </summary>
        public IDeviceKey Key
        {
            get { return _key; }
            protected set
            {
                _key = value;
                OnStateMachineEvent(new OnKeyAssignEvent(value));
            }
        }

        #region Widget

        private Lazy<ResourceDictionary> _globalResources;
        private Lazy<CommonDeviceInterface.Profile.IConfigProfileManager> _configProfileManager;
        private Lazy<IMsgProvider> _msgProvider;
        private Lazy<IBusyIndicator> _busyIndicator;
        private Lazy<CommonProjectInterface.Project.IProjectManager> _projectMgr;
        private Lazy<Ii18nManager> _i18nMgr;
        private Lazy<IConfigEditor> _configEditor;
        private Lazy<Prism.Events.IEventAggregator> _eventAggregator;
        private Lazy<IUiTimer> _uiTimer;
        private Lazy<CommonAdministrativeInterface.Settings.IAppFolder> _appFolder;
        private Lazy<CommonAdministrativeInterface.Settings.IFileCache> _fileCache;
        private Lazy<CommonCalculationInterface.IWaveformLoader> _waveformLoader;
        private Lazy<CommonCalculationInterface.IWaveformSynchronizer> _waveformSynchronizer;
        private Lazy<Prism.Regions.IRegionManager> _mainRegionManager;
        private Lazy<INavigationManager> _navigationManager;
        private Lazy<IWizardProvider> _wizardProvider;

        /// <summary>
        /// Each service is looked up in the ServiceLocator on the first read of its property, not
        /// at construction, so a missing registration only shows up when it is first used.
        /// GlobalResources is created directly rather than looked up.
        /// </summary>
        private void InitUsefullServices()
        {
            _configProfileManager = new Lazy<CommonDeviceInterface.Profile.IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<CommonDeviceInterface.Profile.IConfigProfileManager>());
            _busyIndicator = new Lazy<IBusyIndicator>(() => ServiceLocator.Current.GetInstance<IBusyIndicator>());
            _msgProvider = new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());
            _projectMgr = new Lazy<CommonProjectInterface.Project.IProjectManager>(() => ServiceLocator.Current.GetInstance<CommonProjectInterface.Project.IProjectManager>());
            _i18nMgr = new Lazy<Ii18nManager>(() => ServiceLocator.Current.GetInstance<Ii18nManager>());
            _configEditor = new Lazy<IConfigEditor>(() => ServiceLocator.Current.GetInstance<IConfigEditor>());
            _eventAggregator = new Lazy<Prism.Events.IEventAggregator>(() => ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>());
            _uiTimer = new Lazy<IUiTimer>(() => ServiceLocator.Current.GetInstance<IUiTimer>());
            _appFolder = new Lazy<CommonAdministrativeInterface.Settings.IAppFolder>(() => ServiceLocator.Current.GetInstance<CommonAdministrativeInterface.Settings.IAppFolder>());
            _fileCache = new Lazy<CommonAdministrativeInterface.Settings.IFileCache>(() => ServiceLocator.Current.GetInstance<CommonAdministrativeInterface.Settings.IFileCache>());
            _navigationManager = new Lazy<INavigationManager>(() => ServiceLocator.Current.GetInstance<INavigationManager>());
            _mainRegionManager = new Lazy<Prism.Regions.IRegionManager>(() => ServiceLocator.Current.GetInstance<Prism.Regions.IRegionManager>());
            _waveformLoader = new Lazy<CommonCalculationInterface.IWaveformLoader>(() => ServiceLocator.Current.GetInstance<CommonCalculationInterface.IWaveformLoader>());
            _waveformSynchronizer = new Lazy<CommonCalculationInterface.IWaveformSynchronizer>(() => ServiceLocator.Current.GetInstance<CommonCalculationInterface.IWaveformSynchronizer>());
            _wizardProvider = new Lazy<IWizardProvider>(() => ServiceLocator.Current.GetInstance<IWizardProvider>());
            _globalResources = new Lazy<ResourceDictionary>(() => new CommonUIInterface.GlobalResources.GlobalResourceDictionary());
        }

        [XmlIgnore]
        public ResourceDictionary GlobalResources => _globalResources.Value;

        [XmlIgnore]
        public CommonDeviceInterface.Profile.IConfigProfileManager ConfigProfileManager => _configProfileManager.Value;

        [XmlIgnore]
        public IMsgProvider MsgProvider => _msgProvider.Value;

        [XmlIgnore]
        public IBusyIndicator BusyIndicator => _busyIndicator.Value;

        [XmlIgnore]
        public CommonProjectInterface.Project.IProjectManager ProjectMgr => _projectMgr.Value;

        [XmlIgnore]
        public Ii18nManager I18nMgr => _i18nMgr.Value;

        [XmlIgnore]
        public IConfigEditor ConfigEditor => _configEditor.Value;

        [XmlIgnore]
        public Prism.Events.IEventAggregator EventAggregator => _eventAggregator.Value;

        [XmlIgnore]
        public IUiTimer UiTimer => _uiTimer.Value;

        [XmlIgnore]
        public CommonAdministrativeInterface.Settings.IAppFolder AppFolder => _appFolder.Value;

        [XmlIgnore]
        public CommonAdministrativeInterface.Settings.IFileCache FileCache => _fileCache.Value;

        [XmlIgnore]
        public CommonCalculationInterface.IWaveformLoader WaveformLoader => _waveformLoader.Value;

        [XmlIgnore]
        public CommonCalculationInterface.IWaveformSynchronizer WaveformSynchronizer => _waveformSynchronizer.Value;

        [XmlIgnore]
        public Prism.Regions.IRegionManager MainRegionManager => _mainRegionManager.Value;

        /// <summary>
        /// The region named "MainRegion" is looked up again on every read, not cached.
        /// </summary>
        [XmlIgnore]
        public Prism.Regions.IRegion MainRegion => MainRegionManager.Regions["MainRegion"];

        [XmlIgnore]
        public INavigationManager NavigationManager => _navigationManager.Value;

        [XmlIgnore]
        public IWizardProvider WizardProvider => _wizardProvider.Value;

        #endregion Widget

        #region Additional Ribbon items

        protected virtual IEnumerable<CommonUIInterface.Ribbon.RibbonItem> CreateAdditionalRibbonItems()
        {
            return new List<CommonUIInterface.Ribbon.RibbonItem>();
        }

        private IEnumerable<CommonUIInterface.Ribbon.RibbonItem> _additionalRibbonItems;

        /// <summary>
        /// Built once from the virtual CreateAdditionalRibbonItems, which gives an empty list here.
        /// The result is cached, so an override must produce its full set of items the first time
        /// it is read.
        /// </summary>
        public IEnumerable<CommonUIInterface.Ribbon.RibbonItem> AdditionalRibbonItems
        {
            get
            {
                if (_additionalRibbonItems == null)
                {
                    _additionalRibbonItems = CreateAdditionalRibbonItems();
                }

                return _additionalRibbonItems;
            }
        }

        #endregion Additional Ribbon items

        #region Communication

        /// <summary>
        /// Unlike the lazy services, these are resolved at once so the notification handlers can be
        /// attached during construction. Each handler only passes its notification on as a state
        /// machine event.
        /// </summary>
        private void InitCommunicationServices()
        {
            _enhancedDataExechange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
            _notification = ServiceLocator.Current.GetInstance<IEnhancedNotification>();
            this.Notification.BlockChanged += Notification_BlockChanged;
            this.Notification.BlockRemoved += Notification_BlockRemoved;
            this.Notification.OnSystemEvent += Notification_OnSystemEvent;
            this.Notification.OnCardEvent += Notification_OnCardEvent;
            _commandExecution = ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();
        }

        private IAtgSocket _atgSocket;

        [XmlIgnore]
        public IAtgSocket AtgSocket
        {
            get { return _atgSocket; }
            // Does nothing when the same socket is assigned again. The old socket's handlers are
            // detached before the swap, so a replaced socket no longer reaches this instance. The
            // new value, null included, is passed to all three protocol services. A non-null
            // socket then sends OnConnectionEvent, and null sends OnDisconnectionEvent.
            set
            {
                if (_atgSocket != value)
                {
                    if (_atgSocket != null)
                    {
                        _atgSocket.ConnectionLost -= this.ConnectionLost;
                        _atgSocket.WaitDisconnect -= this.WaitDisconnect;
                    }

                    _atgSocket = value;
                    this.EnhancedDataExechange.Socket = this.AtgSocket;
                    this.Notification.Socket = this.AtgSocket;
                    this.CommandExecution.Socket = this.AtgSocket;

                    if (_atgSocket != null)
                    {
                        _atgSocket.ConnectionLost += this.ConnectionLost;
                        _atgSocket.WaitDisconnect += this.WaitDisconnect;
                        OnStateMachineEvent(new OnConnectionEvent());
                    }
                    else
                    {
                        OnStateMachineEvent(new OnDisconnectionEvent());
                    }
                }
            }
        }

        private void Notification_BlockChanged(object sender, AbstractBlock e)
        {
            OnStateMachineEvent(new OnBlockChangedEvent(e));
        }

        private void Notification_BlockRemoved(object sender, BlockRemovedEventArgs e)
        {
            // Component and Index are narrowed to byte to fit OnBlockRemovedEvent.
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
        /// Also raises CurrentUser, so bindings read System.CurrentUser again after the connection
        /// drops.
        /// </summary>
        private void ConnectionLost(object sender, Exception e)
        {
            OnStateMachineEvent(new OnDisconnectionEvent());
            RaisePropertyChanged("CurrentUser");
        }

        private void WaitDisconnect(object sender, EventArgs e)
        {
            OnStateMachineEvent(new OnWaitDisconnectionEvent());
        }

        private IEnhancedDataExechange _enhancedDataExechange;

        [XmlIgnore]
        public IEnhancedDataExechange EnhancedDataExechange => _enhancedDataExechange;

        private IEnhancedNotification _notification;

        [XmlIgnore]
        public IEnhancedNotification Notification => _notification;

        private IEnhancedCommandExecution _commandExecution;

        [XmlIgnore]
        public IEnhancedCommandExecution CommandExecution => _commandExecution;

        #endregion Communication

        #region State-Maschine

        protected AbstractState CreateInitialState()
        {
            return new InitalState();
        }

        /// <summary>
        /// The exception is ignored, and every error goes to OfflineState.
        /// </summary>
        protected AbstractState CreateErrorState(Exception ex)
        {
            return new OfflineState();
        }

        private IStateMachine stateMaschine;

        private void InitStateMaschine()
        {
            // The factory receives the initial state, this instance as context, the error-state
            // callback and a name callback. The name comes from GetType(), so a derived class
            // reports its own type name.
            stateMaschine = ServiceLocator.Current.GetInstance<IStateMachineFactory>().CreateStateMaschine(CreateInitialState(), this, (Exception ex) => { return CreateErrorState(ex); }, () => GetType().Name);
        }

        public void OnStateMachineEvent(IStateMachineEvent evt)
        {
            stateMaschine?.OnStateMachineEvent(evt);
        }

        #endregion State-Maschine

        public object Headline1 => DisplayName;

        /// <summary>
        /// Only activation does anything. It asks for the listing of the path "\" plus the snapshot
        /// folder name. The callback goes ahead only when its context c is an SDCardServiceImpl,
        /// and then passes p and f unchanged to IFolderExtension.Update with this as the folder.
        /// </summary>
        public void GetsActiveView(bool active)
        {
            if (active)
            {
                OnStateMachineEvent(new RequestFileListEvt($"\\{GetSdCardState.SNAPSHOT_FOLDER_NAME}", (c, p, f) =>
                {
                    if (!(c is SDCardServiceImpl s)) return;
                    IFolderExtension.Update(s, this, p, f);
                }, this));
            }
        }

        public bool IsMarked => false;

        private bool _isExpanded;

        [XmlIgnore]
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            // Setting true asks for the snapshot listing again each time, even when already
            // expanded. Setting false only stores the value. PropertyChanged is raised after the
            // request has been sent.
            set
            {
                _isExpanded = value;
                if(value)
                {
                    OnStateMachineEvent(new RequestFileListEvt($"\\{GetSdCardState.SNAPSHOT_FOLDER_NAME}", (c, p, f) =>
                    {
                        if (!(c is SDCardServiceImpl s)) return;
                        IFolderExtension.Update(s, this, p, f);
                    }, this));
                }
                RaisePropertyChanged("IsExpanded");
            }
        }

        private FrameworkElement _view;

        /// <summary>
        /// The view is bound to this instance. View creates it once and caches it, and CleanUp
        /// removes that same cached instance from the navigation history.
        /// </summary>
        protected FrameworkElement CreateView()
        {
            return new FolderView() { DataContext = this };
        }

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

        private bool _sdCardNotFound;

        public bool SdCardNotFound
        {
            get { return _sdCardNotFound; }
            set
            {
                _sdCardNotFound = value;
                RaisePropertyChanged("SdCardNotFound");
                RaisePropertyChanged("State");
            }
        }

        private bool _wrongSdCardType;

        public bool WrongSdCardType
        {
            get { return _wrongSdCardType; }
            set
            {
                _wrongSdCardType = value;
                RaisePropertyChanged("WrongSdCardType");
                RaisePropertyChanged("State");
            }
        }

        /// <summary>
        /// Nothing happens unless the user answers Yes. The parent is looked up first, while the
        /// file is still in the tree. Then the file is deleted on the device by its Path, the
        /// parent's view is shown, and the node is removed from the parent's FileNodes through
        /// dynamic. This means the parent, which is this service or a Folder, must expose
        /// FileNodes.
        /// </summary>
        public void DeleteFileNode(FileNode file)
        {
            var i18NResourceDictionary = _i18nMgr.Value.GetResourceDictionary("SeldaRen");
            if (MsgProvider.ShowModalMsg(i18NResourceDictionary["lblConfirm"] as string, i18NResourceDictionary["msgConfirmDeleteFile"] as string, ButtonSetEnum.YesNo, ErrorLevelEnum.Warning) == ResultEnum.Yes)
            {
                object parent = GetParent(file);

                this.EnhancedDataExechange.Delete(file.Path);

                MainRegion.ShowView(NavigationManager.GetView(parent));
                ((dynamic)parent).FileNodes.Remove(file);
            }
        }

        /// <summary>
        /// Checks the top-level nodes first, and a match there returns this service, which is why
        /// the return type is object. Otherwise it searches depth first through Folder children.
        /// For example, with this → A → B → file, the top level misses, A's direct children miss,
        /// and the search inside B returns B. Returns null if the file is not found.
        /// </summary>
        public object GetParent(FileNode file)
        {
            foreach (var f in FileNodes)
            {
                if (f == file)
                    return this;
            }

            foreach (var folder in FileNodes.OfType<Folder>())
            {
                var parent = TraverseForParentFolder(folder, file);
                if (parent != null)
                    return parent;
            }

            return null;
        }

        /// <summary>
        /// Checks a folder's direct children before going into its subfolders, and returns the
        /// first folder that holds the file, or null.
        /// </summary>
        private FileNode TraverseForParentFolder(Folder tree, FileNode file)
        {
            foreach (var f in tree.FileNodes)
            {
                if (f == file)
                    return tree;
            }

            foreach (var folder in tree.FileNodes.OfType<Folder>())
            {
                var parent = TraverseForParentFolder(folder, file);
                if (parent != null)
                    return parent;
            }

            return null;
        }

        public object SelectedObject
        {
            get
            {
                return SelectedFileNode;
            }
        }

        private FileNode _selectedFileNode;

        /// <summary>
        /// Also raises SelectedObject, which just returns this value.
        /// </summary>
        public FileNode SelectedFileNode
        {
            get { return _selectedFileNode; }
            set
            {
                _selectedFileNode = value;
                RaisePropertyChanged("SelectedFileNode");
                RaisePropertyChanged("SelectedObject");
            }
        }

        private DelegateCommand<FileNode> _gotoCmd;

        public ICommand GotoCmd
        {
            get
            {
                if (_gotoCmd == null)
                {
                    _gotoCmd = new DelegateCommand<FileNode>(Goto);
                }
                return _gotoCmd;
            }
        }

        /// <summary>
        /// Shows the node's own view in the main region. Any exception, including one from a null
        /// fn, is swallowed, so the command gives no sign of failure.
        /// </summary>
        private void Goto(FileNode fn)
        {
            try
            {
                MainRegion.ShowView(fn.View);
            }
            catch (Exception)
            {
            }
        }

        public IUserInfo CurrentUser
        {
            get { return System.CurrentUser; }
        }

        /// <summary>
        /// Empty hook for derived types. This class takes no action when user rights change.
        /// </summary>
        public virtual void OnCurrentUserRightsChanged()
        {

        }


        /// <summary>
        /// Removes the cached view from the navigation history. If View was never read, _view is
        /// still null, and null is what gets passed.
        /// </summary>
        public void CleanUp()
        {
            ServiceLocator.Current.GetInstance<INavigationManager>().RemoveFromHistory(_view);
        }
    }
}
