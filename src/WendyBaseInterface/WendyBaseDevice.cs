/*
 * Acts as the abstract view model and controller for one rack-mounted device. It gathers shared
 * services from the service locator, hands one socket to three protocol services, and turns
 * socket, notification, configuration, timer and UI events into events for a per-device state
 * machine. The constructor runs its init steps in a fixed order, and later steps read fields set
 * by earlier ones. A status tree assigned to StatusRoot feeds the display texts, the "GUI.Online"
 * flag node and any registered value callbacks; each replacement rebinds all callbacks and
 * rebuilds the ribbon list. Configs move between devices by clipboard or drag-and-drop through a
 * clone, accept and transfer sequence, while subclasses supply states, views, configs, rack width
 * and permission checks.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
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
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.ViewModels;
using log4net;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyBaseInterface.WendySystem;

namespace WendyBaseInterface
{
  /// <summary>
  /// Subclasses must supply the initial and error states, the views, config send and receive,
  /// cloning, rack width and the permission checks; everything else here is wired to the services
  /// resolved during construction.
  /// </summary>
  public abstract class WendyBaseDevice : BindableBase, IWendyDevice, IMainRegionViewModel, IConfigurableDevice,
      IReportable, IClipboard, IDragable, IDropable, ILoggedInUser, ICleanUp, IStatusRoot, ICommandable, IRackMountedDevice
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Holds one entry per RegisterForStatusRootUpdates call, and nothing here ever removes one.
    /// The list is also the lock object, so registration and rebinding after a StatusRoot change
    /// never run at the same time.
    /// </summary>
    private readonly List<CallbackNodeBase> _callbackNodeList = new List<CallbackNodeBase>();
    /// <summary>
    /// The state maschine of the device.
    /// </summary>
    private DravaRia.StateMaschine.IStateMachine stateMaschine;

    /// <summary>
    /// Several of the init steps are virtual, and CreateInitialState is abstract. Overrides
    /// therefore run before the derived constructor body, so they must not depend on fields that
    /// the derived constructor sets.
    /// </summary>
    public WendyBaseDevice()
    {
      // Comes first so the delete command exists before anything can change OnlineState, whose
      // setter refreshes the command's CanExecute.
      InitDeleteItem();

      // Must run before InitEventSubscriptions, which reads EventAggregator, and before anything
      // that shows messages or asks ConfigEditor for state.
      InitUsefullServices();

      // Assigns the data exchange, notification and command execution services. The AtgSocket
      // setter later pushes the socket into all three, so they must be non-null by then.
      InitCommunicationServices();

      // From here on, OnStateMachineEvent forwards events instead of dropping them.
      InitStateMaschine();

      InitDebugCmds();

      // Comes last, because a config-list event for this device runs CheckConfigState, and that
      // needs ConfigEditor and the state machine.
      InitEventSubscriptions();
    }


    /// <summary>
    /// Finalization also runs CleanUp, which disposes the state machine if an earlier CleanUp call
    /// has not already cleared it.
    /// </summary>
    ~WendyBaseDevice()
    {
      CleanUp();
    }


    #region Shortcuts to frequently used services

    [XmlIgnore]
    public BsonDocument BsonRoot
    {
      get { return _BsonRoot; }
      set 
      { 
        _BsonRoot = value; 
        RaisePropertyChanged("BsonRoot"); 
      }
    }

    [XmlIgnore]
    public AbstractStatusElement StatusRoot
    {
      get { return _statusRoot; }
      // Raises every name whose getter reads the status tree, such as DisplayName looking up the
      // card name. It then rebinds the callback nodes and rebuilds the ribbon list against the new
      // tree.
      set 
      { 
        _statusRoot = value; 
        RaisePropertyChanged("StatusRoot");
        RaisePropertyChanged("Headline1");
        RaisePropertyChanged("DisplayName");
        RaisePropertyChanged("Tooltip");
        OnStatusRootChanged();
      }
    }

    /// <summary>
    /// Registers a callback which is invoked whenever the value of the status element 
    /// at the given path changes.
    /// </summary>
    /// <param name="pathToElement">Path of the status element below the status root.</param>
    /// <param name="UpdateCallback">Callback receiving the new value.</param>
    protected void RegisterForStatusRootUpdates<TNode, Ttarget>(string pathToElement,
        Action<Ttarget> UpdateCallback)
        where TNode : AbstractStatusValueElement<Ttarget>
    {
      // Shares the lock with OnStatusRootChanged, so a registration made during a StatusRoot swap
      // still ends up bound to the final tree.
      lock (_callbackNodeList)
      {
        var node = new CallbackNode<TNode, Ttarget>(pathToElement, UpdateCallback);
        // Binds at once. If the path already resolves to a TNode, the callback fires immediately
        // with the current value. If StatusRoot is null or not a StatusNodeElement, the node stays
        // unbound until the next StatusRoot assignment.
        node.UpdateStatusRoot(StatusRoot as StatusNodeElement);
        _callbackNodeList.Add(node);
      }
    }

    /// <summary>
    /// Virtual so subclasses can react to a new status tree. Overrides should call the base method,
    /// or registered callbacks and the ribbon keep pointing at the old tree.
    /// </summary>
    protected virtual void OnStatusRootChanged()
    {
      lock (_callbackNodeList)
      {
        foreach (var callbackNode in _callbackNodeList)
        {
          callbackNode.UpdateStatusRoot(StatusRoot as StatusNodeElement);
        }
      }
      // Runs synchronously on the GUI thread, because the ribbon factory builds its items from
      // this device, including its current status.
      UiTaskHandler.DoInGUISync(UpdateRibbonList);
    }

    /// <summary>
    /// Every service is fetched once and cached in a field. The properties below only return those
    /// fields, so they stay null if this method is overridden without calling the base method.
    /// </summary>
    public virtual void InitUsefullServices()
    {
      _configProfileManager = ServiceLocator.Current.GetInstance<IConfigProfileManager>();
      _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();
      _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
      _projectMgr = ServiceLocator.Current.GetInstance<IProjectManager>();
      _i18nMgr = ServiceLocator.Current.GetInstance<Ii18nManager>();
      // Supplies the confirmation texts, such as "lblConfirm", used by the delete-config and
      // factory-reset prompts.
      _i18nResources = _i18nMgr.GetResourceDictionary("SharedDictionaries_Gobal");
      _configEditor = ServiceLocator.Current.GetInstance<IConfigEditor>();
      _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
      _uiTimer = ServiceLocator.Current.GetInstance<IUiTimer>();
      _wendyRibbonFactory = ServiceLocator.Current.GetInstance<IWendyRibbonFactory>();
      // Fetches all tooltip factories. Tooltip uses the first one, in the order the locator
      // returns them, that yields a non-null element.
      _wendyTooltipFactories = ServiceLocator.Current.GetAllInstances<IWendyTooltipFactory>();
      // Created per device rather than resolved from the locator.
      _globalResources = new GlobalResourceDictionary();
    }

    [XmlIgnore]
    protected ResourceDictionary I18nResources
    {
      get { return _i18nResources; }
    }

    [XmlIgnore]
    public ResourceDictionary GlobalResources
    {
      get { return _globalResources; }
    }

    /// <summary>
    /// Service to provide loading and saving of config profiles.
    /// </summary>
    [XmlIgnore]
    public IConfigProfileManager ConfigProfileManager
    {
      get { return _configProfileManager; }
    }

    /// <summary>
    /// Service to display message boxes etc.
    /// </summary>
    [XmlIgnore]
    public IMsgProvider MsgProvider
    {
      get { return _msgProvider; }
    }

    /// <summary>
    /// Service to queue user feedbacks.
    /// </summary>
    [XmlIgnore]
    protected IBusyIndicator BusyIndicator
    {
      get { return _busyIndicator; }
    }

    /// <summary>
    /// Service to read active project.
    /// </summary>
    [XmlIgnore]
    protected IProjectManager ProjectMgr
    {
      get { return _projectMgr; }
    }

    [XmlIgnore]
    protected Ii18nManager I18nMgr
    {
      get { return _i18nMgr; }
    }

    [XmlIgnore]
    protected IConfigEditor ConfigEditor
    {
      get { return _configEditor; }
    }

    [XmlIgnore]
    public virtual IEventAggregator EventAggregator
    {
      get { return _eventAggregator; }
    }

    [XmlIgnore]
    protected IUiTimer UiTimer
    {
      get { return _uiTimer; }
    }

    [XmlIgnore]
    protected IWendyRibbonFactory WendyRibbonFactory
    {
      get { return _wendyRibbonFactory; }
    }

    [XmlIgnore]
    protected IEnumerable< IWendyTooltipFactory > WendyTooltipFactories
    {
      get { return _wendyTooltipFactories; }
    }

    #endregion Shortcuts to frequently used services

    #region IEmbedableMainRegion Members

    public virtual void InitStateMaschine()
    {
      // Passes three things: the initial state built by the subclass, a factory the machine calls
      // with the exception to get an error state, and a name delegate. The delegate reads RackNo
      // and SlotNo each time it is invoked; for rack 1, slot 3 it gives "R1_S3", without the zero
      // padding that DisplayName uses.
      stateMaschine = ServiceLocator.Current.GetInstance<IStateMachineFactory>().CreateStateMaschine(CreateInitialState(), this, ex => this.CreateErrorState(ex), () => string.Format("R{0}_S{1}", RackNo, SlotNo));
      stateMaschine.StateChanged += StateMaschine_StateChanged;
    }

    private void StateMaschine_StateChanged(object sender, string e)
    {
      // Marshals to the GUI thread and wraps the state name in brackets, so a state reported as
      // "Idle" shows as "[Idle]".
      UiTaskHandler.DoInGUISync(() => { StateName = "[" + e + "]"; });
    }

    #region IMainRegionViewModel Members

    private string _stateName = "";

    /// <summary>
    /// Name of the current State.
    /// Is used by the User Interface to display the current state for debug reasons.
    /// </summary>
    public string StateName
    {
      get { return _stateName; }
      set
      {
        _stateName = value;
        RaisePropertyChanged("StateName");
        RaisePropertyChanged("DisplayName");
        RaisePropertyChanged("Headline1");
      }
    }

    public void OnStateMachineEvent(IStateMachineEvent evt)
    {
      // The machine is null after CleanUp, so later events from sockets, timers or setters are
      // silently dropped rather than throwing.
      if (this.stateMaschine != null)
        this.stateMaschine.OnStateMachineEvent(evt);
    }

    #endregion IEmbedableMainRegion Members
    #endregion State implementation

    #region IWendyDevice Members

    public AtgDeviceKey XmlKey
    {
      get { return _key; }
      // Setting the key tells the state machine about it, then passes the new key to the
      // config-list handler. That handler compares the key with itself, so any non-null key
      // triggers CheckConfigState at once; a null key skips the check.
      set
      {
        _key = value;
        RaisePropertyChanged("Key");
        OnStateMachineEvent(new OnKeyAssignEvent(value));
        OnDeviceConfigListChanged(Key);
      }
    }


    [XmlIgnore]
    public IDeviceKey Key
    {
      get { return XmlKey; }
      set
      {
        // Uses an `as` cast, so any key that is not an AtgDeviceKey is stored as null, with the
        // effects described on XmlKey.
        XmlKey = value as AtgDeviceKey;
        RaisePropertyChanged("Key");
      }
    }


    [XmlIgnore]
    public OnlineStateEnum OnlineState
    {
      get { return _onlineState; }
      set
      {
        // The field is written before the GUI dispatch, so State, CanDelete and later readers on
        // this thread see the new value even before the notifications run.
        _onlineState = value;
        UiTaskHandler.DoInGUISync(() =>
        {
          RaisePropertyChanged("OnlineState");
          RaisePropertyChanged("State");
          RaisePropertyChanged("CurrentUser");
          // Lets subclasses enable or disable buttons for the new connection state in the same GUI
          // pass as the notifications.
          UpdateEnabledStateOfButtons();
          StatusNodeElement statusRoot = StatusRoot as StatusNodeElement;
          if (statusRoot != null)
          {
            // Mirrors the connection into a bool node at "GUI.Online" so status views can bind to
            // it. Nothing happens when StatusRoot is missing or not a StatusNodeElement.
            BoolStatusValueElement node = statusRoot["GUI.Online"] as BoolStatusValueElement;
            if (node != null)
            {
              node.Value = value == OnlineStateEnum.Online;
            }
            else
            {
              // The path does not resolve to a bool node, so a new node named "Online" is built
              // with the current flag and placed at that path.
              BoolStatusValueElement newNode = new BoolStatusValueElement("Online", null,
                  _onlineState == OnlineStateEnum.Online);
              StatusNodeElement.SetElementByPath(statusRoot, "GUI.Online", newNode);
            }
          }
          if (_deleteItemCmd != null)
          {
            // Deletion is only allowed in some online states, so the delete command must re-query
            // CanDelete after every change.
            _deleteItemCmd.RaiseCanExecuteChanged();
          }
        });
      }
    }


    private StateEnum innerState = StateEnum.Undefined;

    /// <summary>
    /// Only visible through State while the device is Online; in every other online state, State is
    /// derived from the connection alone.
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
        innerState = value;
        RaisePropertyChanged("State");
        RaisePropertyChanged("InnerState");
      }
    }


    [XmlIgnore]
    public StateEnum State
    {
      get
      {
        // Maps the connection state first: for example, Connecting gives Pending and Disconnected
        // gives Offline. Only when Online does the subclass-maintained InnerState show through,
        // and unknown values fall back to Offline.
        switch (OnlineState)
        {
          case OnlineStateEnum.Offline: return StateEnum.Offline;
          case OnlineStateEnum.Disconnected: return StateEnum.Offline;
          case OnlineStateEnum.Authenticating: return StateEnum.Pending;
          case OnlineStateEnum.Connecting: return StateEnum.Pending;
          case OnlineStateEnum.WaitDisconnect: return StateEnum.Pending;
          case OnlineStateEnum.Online: return InnerState;
          default: return StateEnum.Offline;
        }
      }
    }

    [XmlIgnore]
    public int StateCardinality
    {
      get { return 1; }
    }

    private IDeviceType _deviceType;
    [XmlIgnore]
    public IDeviceType DeviceType
    {
      get { return _deviceType; }
      set
      {
        _deviceType = value;
        RaisePropertyChanged("DeviceType");
      }
    }

    [XmlIgnore]
    public virtual string DisplayName
    {
      get
      {
        // Prefers a non-empty card name from "GUI.CardInfo.CardName" in the status tree, otherwise
        // the device type's display name. DeviceType must therefore be set whenever no card name
        // is available.
        string displayName = "";
        StatusNodeElement statusRoot = StatusRoot as StatusNodeElement;
        TextStatusValueElement cardName = statusRoot != null ? statusRoot["GUI.CardInfo.CardName"] as TextStatusValueElement : null;
        if (cardName != null && !string.IsNullOrEmpty(cardName.Value))
        { displayName += cardName.Value; }
        else
        { displayName += DeviceType.DisplayName; }

        if (Parent != null)
        {
          // Adds the position only for devices placed in a rack. For example, rack 1, slot 3 gives
          // " (R1 S03)", since the slot is padded to two digits.
          displayName += String.Format(" (R{0} S{1:00})", RackNo, SlotNo);
        }
        return displayName;
      }
    }

    private object _view;
    [XmlIgnore]
    public object View
    {
      get
      {
        // The view is created once on first access and reused afterwards; CleanUp removes it from
        // navigation history.
        if (_view == null)
        {
          _view = this.CreateView();
        }

        return _view;
      }
    }

    private object _preView;
    [XmlIgnore]
    public object PreView
    {
      get
      {
        if (_preView == null)
        {
          // Built lazily and cached just like View.
          _preView = this.CreatePreView();
        }

        return _preView;
      }
    }

    public void Peak()
    {
      // Clears the marker that ConfigState sets when a configured device falls out of sync;
      // GetsActiveView calls this when the device's view becomes active.
      IsMarked = false;
    }
    #endregion IWendyDevice Members

    #region Communication

    #region Initialization

    /// <summary>
    /// Init. 
    /// Can be overloaded by sub classes to use another implementation for special devices.
    /// </summary>
    protected virtual void InitDataExechange()
    {
      // Virtual so special devices can resolve a different data exchange implementation. This runs
      // during construction, before the notification service is set up.
      _enhancedDataExechange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
    }

    protected virtual void InitEnhancedNotification()
    {
      Notification = ServiceLocator.Current.GetInstance<IEnhancedNotification>();
      // The four handlers only wrap notifications into state machine events. An override that
      // resolves another service has to subscribe them itself, or the state machine never sees
      // block and system changes.
      Notification.BlockChanged += Notification_BlockChanged;
      Notification.BlockRemoved += Notification_BlockRemoved;
      Notification.OnSystemEvent += Notification_OnSystemEvent;
      Notification.OnCardEvent += Notification_OnCardEvent;
    }

    private void InitCommunicationServices()
    {
      InitDataExechange();

      InitEnhancedNotification();

      // Not virtual. Subclasses can swap data exchange and notification, but command execution
      // always comes from the locator.
      _commandExecution = ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();
    }



    #endregion Initialization

    #region Callbacks

    /// <summary>
    /// Gets called if the  socket changes.
    /// </summary>
    [XmlIgnore]
    public IAtgSocket AtgSocket
    {
      get { return _atgSocket; }
      set
      {
        // Skips all work when the same socket is assigned again. Otherwise it detaches from the
        // old socket first, so a stale socket's loss no longer clears the new one, then hands the
        // new socket to all three protocol services.
        if (_atgSocket != value)
        {
          if (_atgSocket != null)
          {
            _atgSocket.ConnectionLost -= ConnectionLost;
            _atgSocket.WaitDisconnect -= WaitDisconnect;
          }
          _atgSocket = value;
          EnhancedDataExechange.Socket = AtgSocket;
          Notification.Socket = AtgSocket;
          CommandExecution.Socket = AtgSocket;
          if (_atgSocket != null)
          {
            // subscribe to the LostConnection event of the socket
            _atgSocket.ConnectionLost += ConnectionLost;
            _atgSocket.WaitDisconnect += WaitDisconnect;
            // A connection event goes to the state machine only for a non-null socket, after the
            // protocol services already hold it.
            OnStateMachineEvent(new OnConnectionEvent());
          }
        }
        // Checked outside the change test, so assigning null always raises a disconnection event,
        // even when the socket was already null; this is also how ConnectionLost reaches the state
        // machine.
        if (value == null)
        {
          OnStateMachineEvent(new OnDisconnectionEvent());
        }
      }
    }

    protected virtual void Notification_BlockChanged(object sender, AbstractBlock e)
    {
      OnStateMachineEvent(new OnBlockChangedEvent(e));
    }

    protected void Notification_BlockRemoved(object sender, BlockRemovedEventArgs e)
    {
      // Component and Index are narrowed to byte to fit the event's constructor.
      OnStateMachineEvent(new OnBlockRemovedEvent((byte)e.Component, (byte)e.Index));
    }

    protected void Notification_OnSystemEvent(object sender, WendyEvent e)
    {
      OnStateMachineEvent(new OnSystemEventEvent(e));
    }

    protected void Notification_OnCardEvent(object sender, WendyCardEvent e)
    {
      OnStateMachineEvent(new OnCardEventEvent(e));
    }

    private void ConnectionLost(object sender, Exception e)
    {
      // Goes through the setter, so the handlers are detached, the protocol services get a null
      // socket and a disconnection event follows.
      AtgSocket = null;
    }

    private void WaitDisconnect(object sender, EventArgs e)
    {
      OnStateMachineEvent(new OnWaitDisconnectionEvent());
    }

    #endregion Callbacks

    #region Properties

    [XmlIgnore]
    public IEnhancedDataExechange EnhancedDataExechange
    {
      get { return _enhancedDataExechange; }
      // Protected setters let subclasses replace the service after construction, but the socket is
      // only pushed to them when AtgSocket changes.
      protected set { _enhancedDataExechange = value; }
    }

    [XmlIgnore]
    public IEnhancedNotification Notification
    {
      get { return _notification; }
      protected set { _notification = value; }
    }

    [XmlIgnore]
    public IEnhancedCommandExecution CommandExecution
    {
      get { return _commandExecution; }
    }

    #endregion Properties

    #endregion Communication

    private bool _isMarked = false;

    #region IWendyDevice Members

    [XmlIgnore]
    public bool IsMarked
    {
      get { return _isMarked; }
      set
      {
        _isMarked = value;
        // Set to true by ConfigState on a Configured or ConfigOK to NotInSync change, and cleared
        // by Peak.
        RaisePropertyChanged("IsMarked");
      }
    }

    private bool _isExpanded = false;

    [XmlIgnore]
    public bool IsExpanded
    {
      get { return _isExpanded; }
      set
      {
        _isExpanded = value; RaisePropertyChanged("IsExpanded");
      }
    }

    private IRackDevice _parent = null;

    [XmlIgnore]
    public virtual IRackDevice Parent
    {
      get { return _parent; }
      // Raises no change notification, although DisplayName adds its rack/slot suffix only while a
      // parent is set.
      set { _parent = value; }
    }

    [XmlIgnore]
    public int Width
    {
      // Delegates to the subclass; the base class keeps no width of its own.
      get { return RackWidth(); }
    }

    /// <summary>
    /// Slot and rack changes raise DisplayName and Tooltip because both include the position. Slots
    /// start at 0 and racks at 1.
    /// </summary>
    private byte _slotNo = 0;

    public byte SlotNo
    {
      get { return _slotNo; }
      set
      {
        _slotNo = value;

        RaisePropertyChanged("SlotNo");
        RaisePropertyChanged("DisplayName");
        RaisePropertyChanged("Tooltip");
      }
    }

    private byte _rackNo = 1;
    public byte RackNo
    {
      get { return _rackNo; }
      set
      {
        _rackNo = value;

        RaisePropertyChanged("RackNo");
        RaisePropertyChanged("DisplayName");
        RaisePropertyChanged("Tooltip");
      }
    }

    private Brush _frontPanelView;

    [XmlIgnore]
    public Brush FrontPanelView
    {
      get
      {
        if(this._frontPanelView == null)
        {
          // Wraps the subclass's front panel element in a VisualBrush once, and caches it so the
          // panel is created only on first access.
          this._frontPanelView = new VisualBrush
          {
            Visual = this.CreateFrontPanelView()
          };
        }
        return this._frontPanelView;
      }
    }

    private Brush _previewImage;

    [XmlIgnore]
    public Brush PreviewImage
    {
      get
      {
        if(this._previewImage == null)
        {
          // Builds its own VisualBrush over a new front panel element, scaled uniformly to fit the
          // target area.
          this._previewImage = new VisualBrush
          {
            Stretch = Stretch.Uniform,
            Visual = this.CreateFrontPanelView()
          };
        }
        return this._previewImage;
      }
    }

    /// <summary>
    /// A plain stored value without change notification.
    /// </summary>
    private PositionQualityEnum _positionQuality = PositionQualityEnum.Unknown;

    public PositionQualityEnum PositionQuality
    {
      get { return _positionQuality; }
      set { _positionQuality = value; }
    }

    #endregion IWendyDevice Members

    #region Delete device

    private DelegateCommand _deleteItemCmd;

    private void InitDeleteItem()
    {
      // The command re-queries CanDelete only when the OnlineState setter raises
      // CanExecuteChanged.
      _deleteItemCmd = new DelegateCommand(Delete, CanDelete);
    }

    private void Delete()
    {
      // Checks again because the command can be executed without the UI asking CanExecute first.
      if (CanDelete())
      {
        // Removes the device from its parent in the current project first, then releases its
        // resources.
        _projectMgr.CurrentProject.GetParent(this).RemoveDevice(this);
        CleanUp();
      }
    }

    private bool CanDelete()
    {
      // Permits deletion only while the device is Offline, Disconnected or Connecting;
      // Authenticating, WaitDisconnect and Online block it.
      return OnlineState == OnlineStateEnum.Disconnected || OnlineState == OnlineStateEnum.Connecting ||
          OnlineState == OnlineStateEnum.Offline;
    }

    [XmlIgnore]
    public ICommand DeleteItemCmd
    {
      get { return _deleteItemCmd; }
    }
    #endregion Delete device
    #region Take form factor
    public virtual object Headline1
    {
      get { return DisplayName; }
    }

    public virtual void GetsActiveView(bool active)
    {
      // Tells the state machine about the activation change first, then clears the out-of-sync
      // marker, for both activation and deactivation.
      OnStateMachineEvent(new OnActiveChangedEvent(active));
      Peak();
    }
    #endregion Take form factor
    #region Handle configuration

    /// <summary>
    /// Asks the user if the config really shall be deleted.
    /// </summary>
    public bool HasConfirmedDeleteConfiguration()
    {
      // Shows a modal Yes/No warning with localized delete labels and returns true only for Yes;
      // any other result counts as not confirmed.
      return MsgProvider.ShowModalMsg(I18nResources["lblConfirm"] as string, I18nResources[
          "msgAreYouSureToDeleteConfig"], ButtonSetEnum.YesNo, ErrorLevelEnum.Warning,
          new ButtonStrings("lblDeleteBtn", "lblDontDeleteBtn", null, null, I18nMgr))
          == ResultEnum.Yes;
    }

    public virtual bool HasConfirmedResetDeviceToFactoryDefault()
    {
      // Same pattern as the delete prompt, with reset labels. It is virtual so devices can change
      // the prompt.
      return _msgProvider.ShowModalMsg(I18nResources["lblConfirm"] as string, I18nResources[
          "msgAreYouSureToResetToFactoryDefault"], ButtonSetEnum.YesNo, ErrorLevelEnum.Warning,
          new ButtonStrings("lblResetBtn", "lblDontResetBtn", null, null, I18nMgr))
          == ResultEnum.Yes;
    }

    #endregion Handle configuration

    #region Initialize event subscriptions

    public virtual void InitEventSubscriptions()
    {
      // Every device subscribes to the shared event, and the handler filters by key, so only the
      // device whose config changed re-checks its state.
      EventAggregator.GetEvent<DeviceConfigListChangedEvent>().Subscribe(OnDeviceConfigListChanged);
    }

    /// <summary>
    /// Event handler for the <see cref="DeviceConfigListChangedEvent"/> which gets triggered if any of the <see cref="IDevice"/>s on the current <see cref="IProject"/>  changed
    /// </summary>
    private void OnDeviceConfigListChanged(IDeviceKey key)
    {
      // Ignores events while this device has no key, and events for other devices.
      if (Key != null && Key.Equals(key))
      {
        CheckConfigState();
      }
    }
    #endregion Initialize event subscriptions

    #region Handle configuration version

    /// <summary>
    /// Can be overloaded if the config of the device was updated.
    /// </summary>
    public virtual DeviceTypeVersionPriority RunningConfigVersion
    {
      // Default version priority; devices with updated config formats override it.
      get { return DeviceTypeVersionPriority.Wendy; }
    }

    /// <summary>
    /// Has to be overloaded by sub classes to provide a valid reference. 
    /// </summary>
    [XmlIgnore]
    public abstract IDeviceConfig RunningConfigGen { get; set; }

    /// <summary>
    /// Has to be overloaded by sub classes to send out the relevant information, if a config was 
    /// uploaded to the project.
    /// </summary>
    public abstract void SendConfig(IDeviceConfig config);

    /// <summary>
    /// Has to be overloaded by sub classes to provide a new config, if the user wishes to retrive 
    /// a config from the device.
    /// </summary>
    /// <returns>The new config or <code>null</code> otherwise</returns>
    public abstract IDeviceConfig RecvConfig();

    /// <summary>
    /// The type of the device configuration, without reference to the device instance
    /// </summary>
    /// <param name="config">a <see cref="CommonDeviceInterfaces.Device.IDeviceConfig"/> instance of the device's configuration</param>
    public abstract bool AcceptsConfig(IDeviceConfig config);

    /// <summary>
    /// Starts as NotConfigured until CheckConfigState runs, which happens as soon as a non-null key
    /// is assigned.
    /// </summary>
    private ConfigStateEnum _configState = ConfigStateEnum.NotConfigured;

    /// <summary>
    /// Checks the configuration of the device offline. Therefore it updates <see cref="ConfigState">
    /// ConfigState.</see>
    /// </summary>
    /// <remarks>Caution: ConfigState.UNCONFIGURED shall only be set, if the config states that it is unconfigured.
    /// Any Exceptions while checking
    /// the config or trying to pull it out of the project <see cref="IProject"/> 
    /// shall lead to always lead to <see cref="ConfigState"/>
    /// being set to ConfigState.UNDEFINED. This is to avoid that devices considered
    /// as being unconfigured get configured with standard or dummy configs, which means 
    /// that devices currently configured get lost.</remarks>
    public virtual void CheckConfigState()
    {
      // The config editor decides the state by comparing this device with the project. Overrides
      // must keep to the rule in the remarks and report only an explicitly unconfigured config as
      // unconfigured.
      ConfigState = ConfigEditor.GetConfigState(this);
    }

    /// <summary>
    /// Sets / gets the config state of the device. The config state of the
    /// device represents,wether it complies with the project config. 
    /// </summary>
    [XmlIgnore]
    public ConfigStateEnum ConfigState
    {
      get { return _configState; }
      protected set
      {
        // Marks the device only on a change from Configured or ConfigOK to NotInSync. A device
        // that starts out NotInSync, or was already NotInSync, is not marked.
        if (_configState == ConfigStateEnum.Configured || _configState == ConfigStateEnum.ConfigOK)
        {
          if (value == ConfigStateEnum.NotInSync)
          {
            IsMarked = true;
          }
        }
        _configState = value;
        RaisePropertyChanged("ConfigState");
        RaisePropertyChanged("Headline1");
        RaisePropertyChanged("DisplayName");
        RaisePropertyChanged("Tooltip");

        // Sent after the property notifications, so the state machine sees a state the UI already
        // shows.
        OnStateMachineEvent(new OnConfigStateChangedEvent(value));
      }
    }

    #endregion Handle configuration version

    #region Debug Helpers

    private DelegateCommand<string> recvContainerCmd;

    [XmlIgnore]
    public DelegateCommand<string> RecvContainerCmd
    {
      get { return recvContainerCmd; }
      set { recvContainerCmd = value; }
    }

    private DelegateCommand<string> editContainerCmd;

    [XmlIgnore]
    public DelegateCommand<string> EditContainerCmd
    {
      get { return editContainerCmd; }
      set { editContainerCmd = value; }
    }

    private DelegateCommand<string> sendContainerCmd;

    [XmlIgnore]
    public DelegateCommand<string> SendContainerCmd
    {
      get { return sendContainerCmd; }
      set { sendContainerCmd = value; }
    }

    private DelegateCommand<string> saveContainerCmd;

    [XmlIgnore]
    public DelegateCommand<string> SaveContainerCmd
    {
      get { return saveContainerCmd; }
      set { saveContainerCmd = value; }
    }

    private DelegateCommand<string> loadContainerCmd;

    [XmlIgnore]
    public DelegateCommand<string> LoadContainerCmd
    {
      get { return loadContainerCmd; }
      set { loadContainerCmd = value; }
    }

    /// <summary>
    /// Inits debug commands to be used in xaml.
    /// </summary>
    private void InitDebugCmds()
    {
      // Each debug command takes the container id as a string from XAML and works on the shared
      // debugContainer dictionary.
      RecvContainerCmd = new DelegateCommand<string>(RecvContainer);
      EditContainerCmd = new DelegateCommand<string>(EditContainer);
      SendContainerCmd = new DelegateCommand<string>(SendContainer);
      SaveContainerCmd = new DelegateCommand<string>(SaveContainer);
      LoadContainerCmd = new DelegateCommand<string>(LoadContainer);
    }

    private void RecvContainer(string conIdStr)
    {
      // Parsing with Convert.ToUInt16 maps a null string to 0, and throws for non-numeric text or
      // values above 65535. Here that happens before any task is queued, so the exception reaches
      // the command caller.
      ushort conId = Convert.ToUInt16(conIdStr);

      Func<ITaskInfo, string> doInBackground = ti =>
      {
        // Runs in the background task and replaces any earlier container with the same id.
        debugContainer[conId] = EnhancedDataExechange.GetContainer(conId);
        return null;
      };

      Action<Exception, string> taskFinished = (ex, result) =>
      {
        if (ex == null)
        {
          MsgProvider.ShowMsg("Container " + conId + " received", ErrorLevelEnum.Info, 5);
        }
        else
        {
          // Prefers the inner exception's message because the background task may wrap the
          // original error.
          string err = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
          MsgProvider.ShowMsg("Error while receiving container " + conId + ": " + err,
              ErrorLevelEnum.Error, 5);
          Log.Debug("Error while receiving container " + conId + ": " + ex?.InnerException?.Message);
        }
      };

      // Queues the receive as a busy-indicator task; the outcome is reported through taskFinished
      // via a timed message.
      BusyIndicator.QueueBusyTask(doInBackground, taskFinished, "Receiving container", false, false);
    }


    private void EditContainer(string conIdStr)
    {
      ushort conId = Convert.ToUInt16(conIdStr);
      // Does nothing unless the container was received or loaded before.
      if (debugContainer.ContainsKey(conId) && debugContainer[conId] != null)
      {
        var containerViewer = ServiceLocator.Current.GetInstance<IAtgContainerViewer>();
        containerViewer.Show(debugContainer[conId]);
      }
    }

    private void SaveContainer(string conIdStr)
    {
      try
      {
        ushort conId = Convert.ToUInt16(conIdStr);
        if (debugContainer.ContainsKey(conId) && debugContainer[conId] != null)
        { 
          var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
          saveFileDialog.Filter = "Bob Container |*.bcon";

          if (saveFileDialog.ShowDialog() == true)
          {
            // Writes the container's raw bytes. LoadContainer reads them back through
            // AtgContainer.FromBytes.
            File.WriteAllBytes(saveFileDialog.FileName, debugContainer[conId].GetBytes());
          }
        }
      }
      catch (Exception ex)
      {
        MsgProvider.ShowMsg("Error while saving container " + conIdStr + ": " + ex.Message, ErrorLevelEnum.Error, 5);
      }
    }

    private void LoadContainer(string conIdStr)
    {
      try
      {
        ushort conId = Convert.ToUInt16(conIdStr);

        var openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.Filter = "Bob Container |*.bcon";

        if (openFileDialog.ShowDialog() == true)
        {
          // Replaces any container held under that id, even when the file holds a container with
          // another id.
          debugContainer[conId] = AtgContainer.FromBytes(File.ReadAllBytes(openFileDialog.FileName));
        }
      }
      catch (Exception ex)
      {
        MsgProvider.ShowMsg("Error while loading container " + conIdStr + ": " + ex.Message, ErrorLevelEnum.Error, 5);
      }
    }

    private void SendContainer(string conIdStr)
    {
      // Parsed outside the task, so bad input throws here and nothing is queued.
      ushort conId = Convert.ToUInt16(conIdStr);
      Func<ITaskInfo, string> doInBackground = ti =>
      {
        try
        {
          // Bumps every block revision before sending, so each repeated send of the same container
          // carries higher revisions again. A missing id throws KeyNotFoundException and comes
          // back as an error string.
          debugContainer[conId].IncrementAllBlockRevision();
          EnhancedDataExechange.SetContainer(debugContainer[conId]);
          return null;
        }
        catch (Exception ex)
        {
          // Errors travel back as the result string, which is why taskFinished checks result
          // rather than ex.
          return ex.Message;
        }
      };

      Action<Exception, string> taskFinished = (ex, result) =>
      {
        if (result == null)
        {
          MsgProvider.ShowMsg("container " + conId + " was send", ErrorLevelEnum.Info, 5);
        }
        else
        {
          MsgProvider.ShowMsg("Error while sending container " + conId + ": " + result, ErrorLevelEnum.Error, 5);
        }
      };

      BusyIndicator.QueueBusyTask(doInBackground, taskFinished, "Send Config", false, false);
    }
    #endregion Debug Helpers

    #region Show debug version

    /// <summary>
    /// If true, current inner state of device shall be shown on gui.
    /// </summary>
    [XmlIgnore]
    public bool ShowDebugStatus
    {
      get { return _showDebugStatus; }
      set
      {
        // Stored without change notification; the state machine is expected to pick up the flag
        // when it handles the event.
        _showDebugStatus = value;
        // trigger refresh via state maschine
        OnStateMachineEvent(new OnDisconnectionEvent());
      }
    }
    #endregion Show debug version

    #region Build Ribbon Items

    /// <summary>
    /// This method can be overriden by an implementing device to return a list of its own Ribbon elements;
    /// </summary>
    protected virtual IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
    {
      // Default is empty, so the ribbon holds only factory items.
      return new List<RibbonItem>();
    }

    private void UpdateRibbonList()
    {
      // Device-specific items are created once and cached, while the factory items are rebuilt on
      // every update.
      if (_additionalRibbonItems == null)
      {
        _additionalRibbonItems = CreateAdditionalRibbonItems();
      }

      // Merges both sources and sorts them by Order. OrderBy is stable, so items with equal Order
      // keep device items before factory items.
      AdditionalRibbonItems = _additionalRibbonItems.Concat(WendyRibbonFactory.CreateRibbonItems(this)).OrderBy(x => x.Order).ToList();
    }

    [XmlIgnore]
    public IEnumerable<RibbonItem> AdditionalRibbonItems
    {
      get
      {
        // Builds the list on first read when no StatusRoot change has built it yet.
        if (_additionalRibbonItemsList == null)
          UpdateRibbonList();
        return _additionalRibbonItemsList;
      }

      private set
      {
        this._additionalRibbonItemsList = value;
        RaisePropertyChanged("AdditionalRibbonItems");
      }
    }
    #endregion Build Ribbon Items

    #region Generate Reports
    #region IBasicReportable Members

    public virtual bool IsSupportedReportType<T>() where T : IReportSource
    {
      // Checks whether T is the report type or one of its bases. For example, asking with
      // IReportSource itself is supported because every listed source type is assignable to it.
      return typeof(T).IsAssignableFrom(typeof(ConfigReportSource)) ||
          typeof(T).IsAssignableFrom(typeof(ConfigDiffReportSource)) ||
          typeof(T).IsAssignableFrom(typeof(StatusReportSource));
    }

    public virtual T GetReportData<T>() where T : IReportSource
    {
      var dataSeries = new List<ReportItem>();
      // The header items always come first, ahead of the config or status items.
      dataSeries.AddRange(GetHeaderData());

      #region ConfigReport
      // The checks run in order, so a T that matches several sources, such as IReportSource,
      // always gets a config report.
      if (typeof(T).IsAssignableFrom(typeof(ConfigReportSource)))
      {
        dataSeries.AddRange(GetConfigData());
        return (T)(IReportSource)new ConfigReportSource(dataSeries);
      }
      if (typeof(T).IsAssignableFrom(typeof(ConfigReportRelaySource)))
      {
        dataSeries.AddRange(GetConfigData());
        return (T)(IReportSource)new ConfigReportRelaySource(dataSeries);
      }
      #endregion ConfigReport

      #region StatusReport
      if (typeof(T).IsAssignableFrom(typeof(StatusReportSource)))
      {
        dataSeries.AddRange(GetStatusData());
        return (T)(IReportSource)new StatusReportSource(dataSeries);
      }
      #endregion StatusReport

      // No matching source type, so the default of T is returned, which is null for reference
      // types.
      return default(T);
    }

    /// <summary>
    /// Gets the current configuration of this device as <see cref="ReportItem"/>s.
    /// </summary>
    /// <returns>A <see cref="List{ReportItem}"/> object. Should never return <code>null</code>.</returns>
    protected virtual List<ReportItem> GetConfigData()
    {
      var dataSeries = new List<ReportItem>();

      // Reports nothing when there is no running config or it is marked unconfigured.
      if (RunningConfigGen != null && !RunningConfigGen.IsUnconfigured)
      {
        try
        {
          // Turns the running config into a profile. The profile gets this device as editor
          // context so its report items can refer to the device.
          var profile = _configProfileManager.CreateProfileFromConfig(RunningConfigGen);
          profile.EditorDeviceContext = this;
          dataSeries.AddRange(profile.GetReportItems(0));
        }
        catch (Exception ex)
        {
          // Errors are logged and swallowed. The items are added only after GetReportItems
          // returns, so the list is either complete or empty.
          Log.Error(ex, ex);
        }
      }
      return dataSeries;
    }

    protected virtual List<ReportItem> GetHeaderData()
    {
      // Add your useful stuff here to your devices header, e.g. DeviceName
      return new List<ReportItem>();
    }

    protected virtual List<ReportItem> GetStatusData()
    {
      // Add your current running status here
      return new List<ReportItem>();
    }

    /// <summary>
    /// Renders a visual into a frozen PNG-backed bitmap, shrinking its desired size until it fits
    /// within maxWidth by maxHeight. A null target gives null.
    /// </summary>
    public static BitmapImage CreateBitmapFromVisual3(Visual target,
      double maxWidth, double maxHeight,
      double offsetWidth, double offsetHeight, double offsetFactorWidth = 1.0)
    {
      // Generate the intial target
      if (target == null)
      {
        return null;
      }

      Rect bounds = VisualTreeHelper.GetDescendantBounds(target);

      // The bitmap is sized from the descendant bounds plus offsets at 196 DPI, so each
      // device-independent unit becomes 196/96 pixels; bounds 96 wide with no offset give a bitmap
      // 196 pixels wide.
      RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)((bounds.Width + offsetWidth) * 196.0 / 96.0),
                                              (int)((bounds.Height + offsetHeight) * 196.0 / 96.0), 196, 196, PixelFormats.Pbgra32);

      DrawingVisual visual = new DrawingVisual();

      // The target must be a FrameworkElement whose layout has been measured, because its
      // DesiredSize drives the drawn size.
      double width = ((FrameworkElement)target).DesiredSize.Width;
      double height = ((FrameworkElement)target).DesiredSize.Height;

      double factor = 1;
      // Multiplies the factor by a constant below one until both scaled sides fit; a target that
      // already fits keeps factor 1.
      while (width * factor > maxWidth || height * factor > maxHeight)
      {
        factor *= 0.9259259259259258;
      }

      using (DrawingContext drawingContext = visual.RenderOpen())
      {
        VisualBrush visualBrush = new VisualBrush(target);
        // Draws from the origin, and only the width is additionally stretched by
        // offsetFactorWidth.
        drawingContext.DrawRectangle(visualBrush, null,
            new Rect(0, 0, width * factor * offsetFactorWidth, height * factor));
      }
      renderTarget.Render(visual);

      var bitmapEncoder = new PngBitmapEncoder();
      bitmapEncoder.Frames.Add(BitmapFrame.Create(renderTarget));
      using (var stream = new MemoryStream())
      {
        bitmapEncoder.Save(stream);
        BitmapImage bitmap = new BitmapImage();
        bitmap.BeginInit();
        bitmap.StreamSource = stream;
        // OnLoad decodes the pixels during EndInit, so the bitmap stays usable after the memory
        // stream is disposed.
        bitmap.CacheOption = BitmapCacheOption.OnLoad;
        bitmap.EndInit();
        // Freezing makes the bitmap read-only and usable from other threads.
        bitmap.Freeze();
        return bitmap;
      }
    }

    #endregion IBasicReportable Members
    #endregion Generate Reports
    #region Tooltip

    public event EventHandler SupportedReportTypeChanged;

    private void RaiseSupportedReportTypeChangedEvent()
    {
      // Raised with null event args, so handlers must not read e.
      if (SupportedReportTypeChanged != null)
        SupportedReportTypeChanged(this, null);
    }

    #region Tooltip
    public FrameworkElement Tooltip
    {
      get
      {
        // The first non-null tooltip from the factories is cached. If every factory returns null,
        // nothing is cached and the next read asks again.
        if (_tooltip == null)
        {
          _tooltip = UiTaskHandler.DoInGUISync(() =>
          {
            foreach (var tooltipFactory in WendyTooltipFactories)
            {
              var tooltip = tooltipFactory.CreateTooltip(this);
              if (tooltip != null)
              {
                return tooltip;
              }
            }
            return null;
          });
        }
        return _tooltip;
      }
    }
    #endregion Tooltip

    #endregion Tooltip

    #region Update Data (if device is permanently informed about its state

    /// <summary>
    /// This method gets cyclically called. Using the state maschine is the recommended way to respond to this cyclic call. 
    /// </summary>
    public virtual void UpdateData(DateTime timestamp)
    {
      // Each cyclic call becomes a state machine event carrying the timestamp, so states decide
      // what, if anything, to poll.
      OnStateMachineEvent(new OnUpdateRequestedEvent(timestamp));
    }
    #endregion Update Data (if device is permanently informed about its state

    #region Clipboard and Drag&Drop
    #region IClipboardSource Members

    public object Copy()
    {
      // Copying hands out a new virtual clone rather than this instance.
      return this.CreateVirtualClone();
    }

    #endregion

    #region IClipboardTarget Members

    public bool AcceptsObject(object obj)
    {
      if (obj != null)
      {
        // Mutual assignability holds only for the exact same runtime type, so same-typed objects
        // are accepted without any config check.
        if (GetType().IsAssignableFrom(obj.GetType()) && obj.GetType().IsAssignableFrom(GetType()))
        {
          return true;
        }

        if (typeof(IConfigurableDevice).IsAssignableFrom(obj.GetType()))
        {
          IConfigurableDevice device = obj as IConfigurableDevice;
          // A device never accepts its own config, and it needs a running config to copy from.
          if (device != null && !device.Key.Equals(this.Key) && device.RunningConfigGen != null)
          {
            // Works on a clone so the checks never change the source device's config.
            IDeviceConfig intermediaryConfig = device.RunningConfigGen.Clone();
            if (this.AcceptsConfig(intermediaryConfig))
            {
              return true;
            }

            // If the config does not fit as is, the profile manager tries to convert it for this
            // device, and the converted config is checked once more.
            intermediaryConfig = _configProfileManager.Transfer(intermediaryConfig, this);
            if (this.AcceptsConfig(intermediaryConfig))
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    public void Paste(object obj)
    {
      // Pasting reuses the same config path as dropping.
      PasteConfig(obj);
    }

    #endregion IClipboardTarget Members

    #region IDragDestination Members

    public DragDropEffects DragSupport
    {
      get
      {
        // Real devices offer only copy and link; only virtual devices can also be moved, since
        // moving takes them out of the project.
        if (Key.IsVirtual == false)
        {
          return DragDropEffects.Copy | DragDropEffects.Link;
        }
        return DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;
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
        switch (effects)
        {
          case DragDropEffects.Link:
            return this;

          case DragDropEffects.Move:
            // A move of a virtual device removes it from its project parent before the instance is
            // handed over.
            ProjectMgr.CurrentProject.GetParent(this).RemoveDevice(this);
            return this;

          case DragDropEffects.Copy:
          default:
            return this.CreateVirtualClone();
        }
      }

      // Real devices never leave the project: a link hands out this instance, and anything else
      // gives a virtual clone.
      switch (effects)
      {
        case DragDropEffects.Link:
          return this;

        case DragDropEffects.Copy:
        default:
          return this.CreateVirtualClone();
      }
    }


    public object GetDragObjectPreview(DragDropEffects effects)
    {
      return this;
    }
    #endregion IDragDestination Members
    #region IDropDestination Members

    public virtual bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
    {
      // A drop counts only when the effects include Link; without it, nothing is accepted, even
      // from the same type.
      if ((effects & DragDropEffects.Link) != DragDropEffects.Link)
      {
        return false;
      }

      // A drop of the same runtime type is accepted without checking configs.
      if (GetType() == dropType)
      {
        return true;
      }

      if (typeof(IConfigurableDevice).IsAssignableFrom(dropType))
      {
        IConfigurableDevice device = dropObjPreview as IConfigurableDevice;
        if (device != null && !device.Key.Equals(Key) && device.RunningConfigGen != null)
        {
          IDeviceConfig newConfig = device.RunningConfigGen.Clone();
          if (this.AcceptsConfig(newConfig))
          {
            return true;
          }
          newConfig = _configProfileManager.Transfer(newConfig, this);
          if (this.AcceptsConfig(newConfig))
          {
            return true;
          }
        }
      }
      return false;
    }

    public void Drop(object dropObj)
    {
      PasteConfig(dropObj);
    }

    private void PasteConfig(object obj)
    {
      IConfigurableDevice device = obj as IConfigurableDevice;
      try
      {
        // Same clone, accept and transfer sequence as AcceptsObject. A config that still fails
        // after Transfer is dropped without any message.
        if (device != null && !device.Key.Equals(Key) && device.RunningConfigGen != null)
        {
          Mouse.OverrideCursor = Cursors.Wait;
          var config = device.RunningConfigGen.Clone();
          if (this.AcceptsConfig(config))
          {
            // Resets the wait cursor before handing over, because PastConfig may show its own UI.
            Mouse.OverrideCursor = null;
            ConfigEditor.PastConfig(this, config);
          }
          else
          {
            config = _configProfileManager.Transfer(config, this);
            if (this.AcceptsConfig(config))
            {
              Mouse.OverrideCursor = null;
              ConfigEditor.PastConfig(this, config);
            }
          }
        }
      }
      finally
      {
        // Resets the cursor even when the key check, Clone, Transfer or PastConfig throws.
        Mouse.OverrideCursor = null;
      }

    }
    #endregion IDropDestination Members
    #endregion Clipboard and Drag&Drop

    public IWendySystem GetParentSystem()
    {
      // Finds the system in the current project whose device list contains this device. It gives
      // null when none does and throws when more than one does.
      return ProjectMgr.CurrentProject.GetAllDevices<IWendySystem>
          (x => x.GetAllDevice().Contains(this)).SingleOrDefault();
    }

    public virtual bool IsUserAllowedToExecuteDynamicCommands(IEnumerable<ushort> cmdIds)
    {
      // Only a request holding exactly the single command id 8 is checked against the
      // factory-reset right; every other set, including an empty one, needs the write right.
      if (cmdIds.Count() == 1 && cmdIds.First() == 8)
      {
        return SystemUserHasRight(UserRights.ResetToFactoryDefaultCP_KeySwitch);
      }
      else
      {
        return SystemUserHasRight(UserRights.WriteCards_KeySwitch);
      }
    }

    /// <summary>
    /// Asks the respective calling classes with user rights whether they shall be allowed.
    /// to change firmware.
    /// </summary>
    /// <returns>True, if user is allowed, false otherwise.</returns>
    public virtual bool IsUserAllowedToChangeFirmware()
    {
      return SystemUserHasRight(UserRights.FirmwareUpdates_KeySwitch);
    }

    /// <summary>
    /// Asks the respective calling classes with user rights whether they shall be allowed.
    /// to configure.
    /// </summary>
    /// <returns>True, if user is allowed, false otherwise.</returns>
    public abstract bool IsUserAllowedToConfigure();

    /// <summary>
    /// Asks the respective calling classes with user rights whether they shall be allowed.
    /// to delete a device config.
    /// </summary>
    /// <returns>True, if user is allowed, false otherwise.</returns>
    public abstract bool IsUserAllowedToDeleteConfiguration();

    /// <summary>
    /// Asks the respective calling classes with user rights whether they shall be allowed.
    /// to factory reset a device.
    /// </summary>
    /// <returns>True, if user is allowed, false otherwise.</returns>
    public abstract bool IsUserAllowedToReset();

    public bool SystemUserHasRight(UserRights rightToCheck)
    {
      var wendySystem = GetParentSystem();
      // Without a parent system, every right check returns false.
      return wendySystem != null && wendySystem.HasUserRight(rightToCheck);
    }

    /// <summary>
    /// Should be called to update enabled/disabled state of all buttons. 
    /// </summary>
    protected virtual void UpdateEnabledStateOfButtons()
    {
    }

    #region ILoggedInUser Members

    /// <summary>
    /// Information about currently logged in user. Null if none is logged in.
    /// </summary>
    public IUserInfo CurrentUser
    {
      get
      {
        // Null when there is no parent system or nobody is logged in there.
        return GetParentSystem()?.CurrentUser;
      }
    }

    #endregion

    /// <summary>
    /// Information from controlling system that the current user has changed.
    /// </summary>
    public virtual void OnCurrentUserRightsChanged()
    {
      UpdateEnabledStateOfButtons();
      RaisePropertyChanged("OnlineState"); //Needed to tell IsEnabled buttons to update
    }

    #region ICleanUp Members

    /// <summary>
    /// Has to be called, before object is removed from the system.
    /// </summary>
    public virtual void CleanUp()
    {
      // Safe to call more than once for the state machine, since it is nulled after disposal; the
      // data exchange cleanup, however, runs on every call.
      if (EnhancedDataExechange != null)
      {
        EnhancedDataExechange.CleanUp();
      }
      if (stateMaschine != null)
        stateMaschine.Dispose();

      // Clearing the field makes OnStateMachineEvent ignore all later events.
      stateMaschine = null;
      // Removes the cached view from navigation history; if View was never read, the field is
      // still null.
      ServiceLocator.Current.GetInstance<INavigationManager>().RemoveFromHistory(_view);
    }

    #endregion

    #region Members
    #region private

    #region Debugging
    /// <summary>
    /// Keyed by container id and filled only by the receive and load debug commands.
    /// </summary>
    private readonly Dictionary<ushort, AtgContainer> debugContainer = new Dictionary<ushort, AtgContainer>();
    #endregion Debugging

    #region IEmbedableMainRegion Members

    private BsonParser.BsonDocument _BsonRoot;

    private GenericUIModule.ViewModels.AbstractStatusElement _statusRoot;

    private System.Windows.ResourceDictionary _i18nResources;

    private System.Windows.ResourceDictionary _globalResources;

    private CommonDeviceInterface.Profile.IConfigProfileManager _configProfileManager;

    private CommonUIInterfaces.UiMessages.IMsgProvider _msgProvider;

    private CommonUIInterface.BusyIndicator.IBusyIndicator _busyIndicator;

    private CommonProjectInterface.Project.IProjectManager _projectMgr;

    private CommonUIInterfaces.I18n.Ii18nManager _i18nMgr;

    private CommonDeviceInterfaces.Device.IConfigEditor _configEditor;

    private Prism.Events.IEventAggregator _eventAggregator;

    private CommonUIInterface.UiTimer.IUiTimer _uiTimer;

    private IWendyRibbonFactory _wendyRibbonFactory;

    private System.Collections.Generic.IEnumerable<IWendyTooltipFactory> _wendyTooltipFactories;

    #endregion State implementation
    #region IWendyDevice Members

    /// <summary>
    /// Starts null, so config-list events are ignored until a key is assigned.
    /// </summary>
    private DravaRia.AtgDeviceKey _key = null;

    /// <summary>
    /// Starts Offline, so State reports Offline until a connection is made.
    /// </summary>
    private CommonDeviceInterface.Device.OnlineStateEnum _onlineState = CommonDeviceInterface.Device.OnlineStateEnum.Offline;

    #endregion IWendyDevice Members

    #region Communication

    #region Properties

    private DravaRia.AtgCommunication.IAtgSocket _atgSocket;

    private WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol.IEnhancedDataExechange _enhancedDataExechange;

    private WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol.IEnhancedNotification _notification;

    private WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol.IEnhancedCommandExecution _commandExecution;

    #endregion Properties

    #endregion Communication

    #region Handle configuration version

    private bool _showDebugStatus;

    #endregion Handle configuration version

    #region Build Ribbon Items

    /// <summary>
    /// Caches only the device-specific items, while the next field holds the merged and sorted list
    /// shown in the ribbon.
    /// </summary>
    private IEnumerable<RibbonItem> _additionalRibbonItems;
    private IEnumerable<RibbonItem> _additionalRibbonItemsList;

    #endregion Build Ribbon Items

    #region Tooltip
    /// <summary>
    /// Stays null until a factory produces a tooltip.
    /// </summary>
    private FrameworkElement _tooltip;
    #endregion Tooltip

    #endregion private

    #region protected

    #region IEmbedableMainRegion Members

    /// <summary>
    /// Creates the initial state of the device.
    /// </summary>
    /// <returns>The new inital state.</returns>
    protected abstract AbstractState CreateInitialState();

    /// <summary>
    /// This methods creates the second level initial state, which takes over after error has happend.
    /// </summary>
    /// <param name="ex">The <see cref="Exception"/> which caused the release.</param>
    /// <returns>The new error state for this device.</returns>
    protected abstract AbstractState CreateErrorState(Exception ex);

    /// <summary>
    /// Creates the view of the device. Should only be called once, the result must be buffered.
    /// </summary>
    protected abstract object CreateView();

    /// <summary>
    /// Creates the preview view of the device object. Should only be called once, the result must be buffered.
    /// </summary>
    protected abstract object CreatePreView();

    #endregion State implementation

    #region IWendyDevice Members

    /// <summary>
    /// Indicates wether the device can be cloned into a virtual device.
    /// </summary>
    /// <returns>True if cloning is possible.</returns>
    public abstract bool CanCreateVirtualClone();

    /// <summary>
    /// Creates a virtual device which represents a clone of this device.
    /// </summary>
    /// <returns>The new virtual clone.</returns>
    public abstract CommonDeviceInterfaces.Device.IDevice CreateVirtualClone();

    #endregion IWendyDevice Members

    #region IRackMountedDevice Members

    /// <summary>
    /// Retrieves the rack width according to the device type.
    /// </summary>
    protected abstract int RackWidth();

    #endregion IRackMountedDevice Members

    #region IPositionable Members
    protected abstract System.Windows.FrameworkElement CreateFrontPanelView();

    protected abstract System.Windows.FrameworkElement CreatePreviewImage();

    #endregion IPositionable Members

    #region Handle configuration

    /// <summary>
    /// Deletes the configuration on the device. Currently all existing devices demand the same 
    /// method for all types. Shall be renamed to DeleteConfiguration if all devices support it.
    /// </summary>
    public abstract void DeleteConfiguration();

    /// <summary>
    /// Resets the device to factory default settings (config and running config).
    /// </summary>
    public abstract void ResetDeviceToFactoryDefault();
    #endregion Handle configuration
    #endregion protected
    #endregion Members

    #region Status root callbacks

    /// <summary>
    /// The non-generic base lets callback nodes with different TNode and Ttarget share one list.
    /// </summary>
    private abstract class CallbackNodeBase
    {
      public abstract void UpdateStatusRoot(StatusNodeElement rootNode);
    }

    private class CallbackNode<TNode, Ttarget> : CallbackNodeBase
        where TNode : AbstractStatusValueElement<Ttarget>
    {
      private TNode _boundNode;
      private readonly Action<Ttarget> _updateCallback;
      private readonly string _pathToNode;

      public CallbackNode(string pathToNode, Action<Ttarget> updateCallback)
      {
        _updateCallback = updateCallback;
        _pathToNode = pathToNode;
      }

      public override void UpdateStatusRoot(StatusNodeElement rootNode)
      {
        if (rootNode != null)
        {
          // Anything at the path that is not a TNode, or a path that does not resolve, leaves the
          // node unbound.
          BoundNode = rootNode[_pathToNode] as TNode;
        }
        else
        {
          BoundNode = default(TNode);
        }
      }

      private TNode BoundNode
      {
        get { return _boundNode; }
        set
        {
          // Detaches from the previous node before switching, so values of a replaced tree no
          // longer reach the callback.
          if (_boundNode != null)
          {
            // Uses the weak event manager, so a subscription from this node does not by itself
            // keep a status node alive. It listens only for the property name "value", spelled
            // exactly as here.
            PropertyChangedEventManager.RemoveHandler((INotifyPropertyChanged)_boundNode, BoundNodeValuePropertyChanged, "value");
          }
          _boundNode = value;
          // Pushes the new node's current value right away; for a null node, nothing is sent.
          BoundNodeValuePropertyChanged(null, null);
          if (_boundNode != null)
          {
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_boundNode, BoundNodeValuePropertyChanged, "value");
          }
        }
      }

      private void BoundNodeValuePropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        // An unbound node sends nothing, so the callback never receives a default value caused by
        // a missing path.
        if (BoundNode != null)
        {
          _updateCallback(BoundNode.Value);
        }
      }
    }

    #endregion Status root callbacks
  }
}
