/*
 * Collects a device's system-log events for one system and shows them in a filtered list ordered
 * by sequence number, with ribbon commands to control it. Incoming items go through AddLogItem
 * into a locked buffer. BringBufferedEventsToGui then moves them on the GUI thread into LogList,
 * drops duplicate sequence numbers and trims the list to the newest LOG_LIST_LENGTH entries; it
 * runs when UpdateData ticks or a ribbon command is used. While auto refresh is off, held-back
 * items wait in AlreadyLoadedButHoldBackLogs until a refresh, or until the toggle is switched back
 * on. Sequence-number gaps and the two SD card flags together decide State, while notification and
 * socket events are forwarded to a state machine that must exist before Key is assigned.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonUIInterface.Ribbon;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using WendyBaseInterface.WendySystem;
using CommonUIInterface.UiTaskHandler;
using System.Threading.Tasks;
using System;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.StateMachine;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended.StateMaschine;
using Microsoft.Win32;
using System.Windows.Input;
using Prism.Commands;
using CommonAdministrativeInterface.Settings;
using CommonServiceLocator;
using System.Xml.Serialization;
using System.Windows.Media;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using Prism.Events;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.Regions;
using CommonUIInterface.Navigation;
using System.Windows.Data;
using CommonUIInterface.Collection;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.BusyIndicator;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended.SystemLogExtensionExtendedLostEventsView;
using CommonUIInterface.Comparer;
using CommonUIInterfaces.UiMessages;
using static CommonDAVFramework.Helper.PropertyHelper;
using StateMachineEvents = WendyBaseInterface.StateMachine.StateMachineEvents;
using System.Diagnostics;
using CommonUIInterface.AppHandling;

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended {

    /// <summary>
    /// Serves at once as view model, ribbon provider, navigation node and state-machine context;
    /// InitStateMaschine passes this instance to the factory as that context.
    /// </summary>
    public class SystemLogExtensionExtendedImpl : BindableBase, IWendySystemExtension, INotifyPropertyChanged, IAdditionalRibbonItems, IMainRegionViewModel, INavigationNode, ILoggedInUser, ISelectedDevice, ICleanUp {
        #region Fields

        /// <summary>
        /// Upper bound for LogList; once the count exceeds it, BringBufferedEventsToGui removes the
        /// entries with the lowest sequence numbers.
        /// </summary>
        public const uint LOG_LIST_LENGTH = 10000;
        public const string EVENTLOGS_FOLDER_NAME = "eventlogs";

        private readonly Ii18nManager i18nManager;

        private ResourceDictionary globalRes;


        /// <summary>
        /// Besides the public property, this flag decides whether BringBufferedEventsToGui runs gap
        /// detection at all.
        /// </summary>
        private bool _devModeActive;

        private bool _canRefreshEventList;
        private DelegateCommand _exportAllEventsCmd;
        private ImageSource exportEventsIcon;

        /// <summary>
        /// Starts true, so the toggle ribbon item is created checked.
        /// </summary>
        private bool autoRefreshLiveEvents = true;

        private DelegateCommand _toggleAutoRefreshEventsCmd;
        private I18nRibbonToggleItem toggleAutoRefreshLiveEventsItem;
        private ImageSource autoRefreshLiveEventsIcon;
        /// <summary>
        /// Serializes EnsureMinLoadedLogEntriesCount so only one blocking fetch runs at a time.
        /// </summary>
        private readonly object taskMutex = new object();
        private DelegateCommand _refreshEventListCmd;
        private DelegateCommand _showLostEventsCmd;

        /// <summary>
        /// Accumulates gap pairs across ShowLostEvents calls; nothing here clears it, it is only
        /// deduplicated.
        /// </summary>
        List<MissingEventObj> missingEvents = new List<MissingEventObj>();

        private I18nRibbonItem exportAllEventsRbn;
        private const string EXPORT_EVENTS_SETTINGS_NAME = "ExportEventListSettings";

        // IOC
        private readonly Lazy<ISettingsManager> settingsManager = new Lazy<ISettingsManager>(() =>
                ServiceLocator.Current.GetInstance<ISettingsManager>());

        /// <summary>
        /// Resolved on first use, which is the first lost-events dialog or gap message.
        /// </summary>
        private readonly Lazy<CommonUIInterfaces.UiMessages.IMsgProvider> msgProvider = new Lazy<CommonUIInterfaces.UiMessages.IMsgProvider>(() =>
                ServiceLocator.Current.GetInstance<CommonUIInterfaces.UiMessages.IMsgProvider>());



        #endregion
        public bool AutoRefreshLiveEvents { get => autoRefreshLiveEvents; protected set => autoRefreshLiveEvents = value; }
        public List<MissingEventObj> MissingEvents { get => missingEvents; private set => missingEvents = value; }

        /// <summary>
        /// Filter threshold read by OnFilterLog; the developer-mode event switches it between Info
        /// and Debug.
        /// </summary>
        private SysLogLevel LogLevel = SysLogLevel.Info;
        /// <summary>
        /// Not changed anywhere in this class, so every item is checked against the Developer
        /// access level.
        /// </summary>
        private SysLogAccessLevel AccessLevel = SysLogAccessLevel.Developer;

        public ObservableRangeCollection<SystemLogItemExtended> LogList { get; private set; } = new ObservableRangeCollection<SystemLogItemExtended>();

        /// <summary>
        /// Items kept out of the buffer while auto refresh is off; RefreshEventList and
        /// ToggleAutoRefreshLiveEvents pass them to AddLogItem and then clear this list.
        /// </summary>
        public List<SystemLogItemExtended> AlreadyLoadedButHoldBackLogs { get; private set; } = new List<SystemLogItemExtended>();

        #region c´tors
        /// <summary>
        /// Order matters here. Services and commands are created before the state machine, and Key
        /// is assigned last because its setter sends OnKeyAssignEvent, which OnStateMachineEvent
        /// drops while the state machine is still null.
        /// </summary>
        public SystemLogExtensionExtendedImpl(IWendySystem system) {
            System = system;

            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            eventAggregator.GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);

            // Loads the global dictionary and sets DisplayName before any culture change can
            // arrive.
            UpdateRessourceStrings();

            // register for global language changes, so the ressources can be updated accordingly
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);

            InitCommunicationServices();
            InitRibbonCommands();
            InitStateMaschine();

            Key = CreateKey(system);
        }

        /// <summary>
        /// Switching to Debug widens the filter; Refresh re-runs OnFilterLog over LogList so the
        /// view shows the new level at once.
        /// </summary>
        private void OnDeveloperModeChanged(bool active) {
            LogLevel = active ? SysLogLevel.Debug : SysLogLevel.Info;
            LogListView.Refresh();

            DevModeActive = active;
        }

        /// <summary>
        /// Reloads the dictionary first, so UpdateTranslations and each item's
        /// UpdateMessageAndChannelName read the new culture's strings.
        /// </summary>
        private void OnCurrentCultureChanged(string culture) {
            UpdateRessourceStrings();
            SystemLogItemExtended.UpdateTranslations(globalRes);
            foreach (var logItem in LogList) {
                logItem.UpdateMessageAndChannelName();
            }
        }

        public bool DevModeActive {
            get => _devModeActive;
            set {
                _devModeActive = value;
                RaisePropertyChanged(nameof(DevModeActive));
            }
        }


        /// <summary>
        /// The DisplayName setter also raises Headline1, so the navigation header follows the
        /// language.
        /// </summary>
        private void UpdateRessourceStrings() {
            globalRes = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
            DisplayName = globalRes["lblSystemMessagesExt"] as string;

        }

        #endregion

        #region IDevice


        /// <summary>
        /// Combines the parent system's key with a fixed service name, so each system gets its own
        /// key for this extension.
        /// </summary>
        protected IDeviceKey CreateKey(IWendySystem system) {
            return new PseudoKey(system.Key, "SystemLogExtendedService");
        }

        /// <summary>
        /// Virtual clones are not supported, and CreateVirtualClone returns null to match.
        /// </summary>
        public bool CanCreateVirtualClone(IWendySystem parent) {
            return false;
        }

        public IWendySystemExtension CreateVirtualClone(IWendySystem parent) {
            return null;
        }


        private StateEnum _state = StateEnum.Ok;
        #endregion

        #region Ribbon
        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        public StateEnum State {
            get => _state;
            // Raises PropertyChanged only on an actual change, so repeated UpdateState calls with
            // the same result stay silent.
            set {
                if (_state != value) {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        /// <summary>
        /// Gets the config state.
        /// </summary>
        /// <value>The config state.</value>
        public ConfigStateEnum ConfigState => ConfigStateEnum.Unknown;

        /// <summary>
        /// Backing flag for the refresh command's CanExecute; RaiseCanExecuteRefreshEventList sets
        /// it.
        /// </summary>
        public bool CanRefreshEventList {
            get => _canRefreshEventList;
            set {
                if (_canRefreshEventList != value) {
                    _canRefreshEventList = value;
                    RaisePropertyChanged(nameof(CanRefreshEventList));
                    // Posted to the GUI thread so the command re-queries CanExecute there,
                    // whatever thread set the flag.
                    UiTaskHandler.DoInGUIASync(() => _refreshEventListCmd.RaiseCanExecuteChanged());
                }
            }
        }

        /// <summary>
        /// Only the refresh command has a real CanExecute; the other three can always run.
        /// </summary>
        private void InitRibbonCommands() {
            _exportAllEventsCmd = new DelegateCommand(ExportEvents);
            _refreshEventListCmd = new DelegateCommand(RefreshEventList, () => { return CanRefreshEventList == true; });
            _showLostEventsCmd = new DelegateCommand(ShowLostEvents, () => true);
            _toggleAutoRefreshEventsCmd = new DelegateCommand(ToggleAutoRefreshLiveEvents);
        }

        public ICommand RefreshEventListCmd => _refreshEventListCmd;

        public ICommand ShowLostEventsCmd => _showLostEventsCmd;



        /// <summary>
        /// Scans all of LogList, sorted by SeqNr, for jumps greater than one. Each jump is stored
        /// as a pair of SeqNrs. Duplicate jumps from repeated calls are removed by Distinct, which
        /// depends on how MissingEventObj defines equality. It then shows the non-modal dialog and
        /// clears the lost-events flag and recomputes the state from the remaining flags.
        /// </summary>
        private void ShowLostEvents() {

            // Works on a sorted copy, so LogList keeps its own order. Example: sorted SeqNrs 5, 6,
            // 6, 9 give one pair, (9, 6). The equal pair fails the greater-than test, and the step
            // from 6 to 9 is 3, not 1.
            var list = (LogList).OrderBy(x => x.SeqNr).ToList();
            for (int i = 0; i < list.Count - 1; i++) {
                if (list[i + 1].SeqNr > list[i].SeqNr && list[i + 1].SeqNr - list[i].SeqNr != 1) {
                    var tempAfter = list[i + 1].SeqNr;

                    var tempBefore = list[i].SeqNr;
                    var newMissingEvent = new MissingEventObj(tempAfter, tempBefore);
                    MissingEvents.Add(newMissingEvent);
                }

            }
            MissingEvents = MissingEvents.Distinct().ToList();
            // The dialog binds to this instance, so it reads MissingEvents directly.
            var lostEvents = new LostEventsView();
            lostEvents.DataContext = this;
            msgProvider.Value.ShowNonModalMsg(i18nManager.GetResourceDictionary("SeldaRen")["titleSystemEventsLost"] as string, lostEvents, ButtonSetEnum.Ok, ErrorLevelEnum.Warning);
            LostEvents = false;

        }

        /// <summary>
        /// Runs on every read of AdditionalRibbonItems, so each call builds new items and replaces
        /// the stored toggle and export item references that other methods use.
        /// </summary>
        protected virtual IEnumerable<RibbonItem> CreateAdditionalRibbonItems() {
            var items = new List<RibbonItem>();

            autoRefreshLiveEventsIcon = GlobalResources["ico_refresh_update"] as ImageSource;
            exportEventsIcon = GlobalResources["ico_update_firmware"] as ImageSource;

            toggleAutoRefreshLiveEventsItem = new I18nRibbonToggleItem("SeldaRen", "lblAutoRefreshEvents", _toggleAutoRefreshEventsCmd, autoRefreshLiveEventsIcon) { Order = 2400 };
            toggleAutoRefreshLiveEventsItem.IsEnabled = true;
            // Reflects the current mode, since the item is rebuilt on each read.
            toggleAutoRefreshLiveEventsItem.IsChecked = AutoRefreshLiveEvents;
            exportAllEventsRbn = new I18nRibbonItem("SeldaRen", "lblExport", _exportAllEventsCmd, exportEventsIcon) { Order = 2402 };
            items.Add(toggleAutoRefreshLiveEventsItem);
            items.Add(exportAllEventsRbn);

            return items;
        }

        /// <summary>
        /// Turning auto refresh on moves held-back items into the buffer and re-evaluates the
        /// refresh command. In both directions the buffer is then flushed to LogList at once
        /// instead of waiting for UpdateData.
        /// </summary>
        private void ToggleAutoRefreshLiveEvents() {
            toggleAutoRefreshLiveEventsItem.IsEnabled = false;
            AutoRefreshLiveEvents = !AutoRefreshLiveEvents;
            if (AutoRefreshLiveEvents) {
                foreach (var addBack in AlreadyLoadedButHoldBackLogs) {
                    AddLogItem(addBack);
                }
                AlreadyLoadedButHoldBackLogs.Clear();
                RaiseCanExecuteRefreshEventList();
            }
            BringBufferedEventsToGui();
            toggleAutoRefreshLiveEventsItem.IsEnabled = true;
        }

        /// <summary>
        /// Offers the last export directory from settings; the default file name carries the
        /// current local time as yyyy-MM-dd_HH-mm.
        /// </summary>
        private void ExportEvents() {
            var saveFileDialog = new SaveFileDialog {
                Filter = globalRes["lblCSV_TabDelimited"]?.ToString() + " | *.csv",
                FileName = $"event_backup_{DateTime.Now:yyyy-MM-dd_HH-mm}"
            };

            var settings = settingsManager.Value.GetSettings<ExportEventListSettings>(EXPORT_EVENTS_SETTINGS_NAME);
            if (settings != null && !string.IsNullOrEmpty(settings.LastExportPath)) {
                saveFileDialog.InitialDirectory = settings.LastExportPath;
            }

            // Cancelling returns before the settings are written, so the stored export path stays
            // as it was.
            if (saveFileDialog.ShowDialog() == false) return;

            settingsManager.Value.SaveSettings(EXPORT_EVENTS_SETTINGS_NAME, new ExportEventListSettings {
                LastExportPath = Path.GetDirectoryName(saveFileDialog.FileName)
            });
            // if SD Card wasn´t read on connect, write the buffered (already loaded events) together with the additional events that hadn´t been read back to the logfile on export
            Task writeLogTask;
            if (SdCardNotFound) {
                writeLogTask = LogEventHelper.WriteLogItemsToFile(LogList.Concat(evtBuffer).Concat(AlreadyLoadedButHoldBackLogs), saveFileDialog.FileName);
            } else {

                // Here the file is filled from the data-exchange service instead of from the
                // in-memory lists.
                writeLogTask = LogEventHelper.WriteLogItemsToFile(EnhancedDataExechange, saveFileDialog.FileName);
            }
            // Returns without awaiting; the busy indicator shows the localized message while the
            // write task runs.
            _busyIndicator.QueueBusyTask(writeLogTask, globalRes["msgExportingLogs"]);
        }

        /// <summary>
        /// Refresh is offered only when held-back items exist and the toggle is unchecked; for
        /// example, 3 held-back items with the toggle checked still leave it disabled.
        /// </summary>
        public void RaiseCanExecuteRefreshEventList() {
            CanRefreshEventList = AlreadyLoadedButHoldBackLogs.Count > 0 && toggleAutoRefreshLiveEventsItem.IsChecked == false;
        }

        /// <summary>
        /// Locks the list and iterates a snapshot, so AddLogItem runs over a stable copy before the
        /// list is cleared.
        /// </summary>
        private void RefreshEventList() {
            lock (AlreadyLoadedButHoldBackLogs) {
                foreach (var addBack in AlreadyLoadedButHoldBackLogs.ToList()) {
                    AddLogItem(addBack);
                }
                AlreadyLoadedButHoldBackLogs.Clear();
            }
            RaiseCanExecuteRefreshEventList();
            BringBufferedEventsToGui();
        }

        IEnumerable<RibbonItem> _additionalRibbonItems;
        /// <summary>
        /// Gets or sets the additional ribbon items.
        /// </summary>
        /// <value>The additional ribbon items.</value>
        public IEnumerable<RibbonItem> AdditionalRibbonItems {
            get {
                // The cache is reset before the check, so the items are rebuilt on every read.
                _additionalRibbonItems = null;
                if (_additionalRibbonItems == null) {
                    _additionalRibbonItems = CreateAdditionalRibbonItems();
                }
                return _additionalRibbonItems;
            }
        }
        #endregion

        #region IWendySystemExtension

        private string _displayName;

        public string DisplayName {
            get => _displayName;
            set {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
                RaisePropertyChanged(nameof(Headline1));
            }
        }

        [XmlIgnore]
        public IFileCache FileCache => _fileCache.Value;

        private Lazy<IFileCache> _fileCache;
        private IDeviceKey _key;
        private int updateCounter = 0;

        public IDeviceKey Key {
            get => _key;
            protected set {
                // Assigning the key also notifies the state machine.
                _key = value;
                OnStateMachineEvent(new StateMachineEvents.OnKeyAssignEvent(value));
            }
        }
        /// <summary>
        /// Sets the flush rate: with the view active the buffer reaches LogList on every 15th call,
        /// otherwise on every 50th. BringBufferedEventsToGui resets the counter.
        /// </summary>
        public void UpdateData(DateTime timestamp) {
            OnStateMachineEvent(new StateMachineEvents.OnUpdateRequestedEvent(timestamp));
            updateCounter++;
            if ((IsActiveView && updateCounter >= 15) || updateCounter >= 50) {
                BringBufferedEventsToGui();
            }
        }

        /// <summary>
        /// Resets the counter even when the buffer is empty, so the next scheduled flush is counted
        /// from this point.
        /// </summary>
        public void BringBufferedEventsToGui() {
            updateCounter = 0;
            if (evtBuffer.Count > 0) {
                lock (evtBuffer) {
                    // Copies and empties the buffer under the lock, so items added afterwards wait
                    // for the next flush.
                    var eventsToAdd = evtBuffer.ToList();
                    evtBuffer.Clear();
                    if (DevModeActive) {
                        // Gap detection gets its own sorted copy, so the item that CheckForGaps
                        // prepends never reaches LogList.
                        CheckForGaps(eventsToAdd.OrderBy(x => x.SeqNr).ToList());
                    }


                    UiTaskHandler.DoInGUIASync(() => {
                        // Except with the SeqNr comparer skips items whose sequence number is
                        // already in LogList and also collapses duplicates within the batch.
                        // Example: buffered SeqNrs 7, 7, 8 with 8 already shown add a single 7.
                        LogList.AddRange(eventsToAdd.Except(LogList, SysLogItmEquals));
                        if (LogList.Count > LOG_LIST_LENGTH) {
                            // Keeps only the newest 10000 by SeqNr; for example, 10003 entries
                            // lose the three lowest sequence numbers.
                            LogList.RemoveRange(LogList.OrderByDescending(x => x.SeqNr).Skip(10000).ToList());
                        }
                        // The export command is re-evaluated after each change to the list.
                        _exportAllEventsCmd.RaiseCanExecuteChanged();
                    });
                }
            }
        }



        public Task<IEnumerable<SystemLogItemExtended>> task;

        /// <summary>
        /// Two items count as equal exactly when their SeqNr values match; all other fields are
        /// ignored.
        /// </summary>
        private static ExpressionEqualityComparer<SystemLogItemExtended> SysLogItmEquals = new ExpressionEqualityComparer<SystemLogItemExtended>(x => x.SeqNr);

        /// <summary>
        /// Checks one sorted batch, including the step from the newest shown item, and stops at the
        /// first jump. Example: newest shown SeqNr 100 and batch 101, 104 pass at 100 to 101, but
        /// 101 to 104 sets Warning and LostEvents. If any batch SeqNr is already in LogList,
        /// nothing is checked. Once LostEvents is set, later batches are skipped until
        /// ShowLostEvents clears it.
        /// </summary>
        private void CheckForGaps(List<SystemLogItemExtended> eventsToAdd) {


            var containsLogBeforeSDCardLogs = LogList.ToList().Any(x => eventsToAdd.Any(y => y.SeqNr == x.SeqNr));
            if (LogList.Count > 0) {
                eventsToAdd.Insert(0, LogList.MaxBy(x => x.SeqNr));
            }
            if (LostEvents == false) {

                for (int i = 0; i < eventsToAdd.Count - 1; i++) {
                    if (containsLogBeforeSDCardLogs == false && eventsToAdd[i + 1].SeqNr > eventsToAdd[i].SeqNr && eventsToAdd[i + 1].SeqNr - eventsToAdd[i].SeqNr != 1) {
                        State = StateEnum.Warning;
                        LostEvents = true;
                        UiTaskHandler.DoInGUIASync(() => {
                            // Checked again on the GUI thread; if ShowLostEvents has cleared the
                            // flag by then, no message appears.
                            if (LostEvents) {
                                msgProvider.Value.ShowMsg(GetLocalizedString("lblSystemEventsLost", "SeldaRen") +
                                " System: " + System.DisplayName, ErrorLevelEnum.Error, 20);
                            }
                        });
                        return;
                    }

                }
            }
        }

        protected FrameworkElement CreateView() {
            FrameworkElement view = new SystemLogExtensionExtendedView();
            view.DataContext = this;
            return view;
        }


        private FrameworkElement _view;
        /// <summary>
        /// Created once on first access and then reused; CleanUp removes this same instance from
        /// the navigation history.
        /// </summary>
        public object View {
            get {
                if (_view == null) {
                    _view = CreateView();
                }
                return _view;
            }
        }

        private List<LoadedLogFile> _loadedLogFilesFromSD = new List<LoadedLogFile>();
        public List<LoadedLogFile> LoadedLogFilesFromSD { get => _loadedLogFilesFromSD; set => _loadedLogFilesFromSD = value; }

        /// <summary>
        /// Blocks the caller until the fetch completes, then queues every returned item through
        /// AddLogItem; the items reach LogList only on the next flush. Because task is reset in
        /// finally, a failed fetch rethrows to the caller and a later call fetches again.
        /// </summary>
        public void EnsureMinLoadedLogEntriesCount() {
            lock (taskMutex) {
                if (task == null) {
                    try {
                        task = LogEventHelper.GetLogItems(EnhancedDataExechange, 20000);
                        foreach (var evt in task.GetAwaiter().GetResult()) {
                            AddLogItem(evt);
                        }
                    } finally {
                        task = null;
                    }
                }
            }
        }

            /// <summary>
            /// Mirrors DisplayName, which is why the DisplayName setter raises both properties.
            /// </summary>
            public object Headline1 => DisplayName;


        protected bool IsActiveView { get; set; }

        /// <summary>
        /// On activation, IsDefaultViewVisible is raised again so bindings pick up the current user
        /// rights; IsActiveView also shortens the flush interval in UpdateData.
        /// </summary>
        public void GetsActiveView(bool active) {
            IsActiveView = active;
            if (active) {
                RaisePropertyChanged(nameof(IsDefaultViewVisible));
            }
        }

        public bool IsMarked => false;

        private bool _isExpanded;

        [XmlIgnore]
        public bool IsExpanded {
            get => _isExpanded;
            set {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        #endregion

        #region StateMachine
        protected AbstractState CreateInitialState() {
            return new InitialState();
        }

        /// <summary>
        /// Every failure leads to the maintenance state; the exception is not inspected.
        /// </summary>
        protected AbstractState CreateErrorState(Exception ex) {
            return new MaintenanceState();
        }

        private IStateMachine stateMaschine;
        private void InitStateMaschine() {
            // The factory receives this instance as context, the error-state callback and a
            // function that supplies the machine's name.
            stateMaschine = ServiceLocator.Current.GetInstance<IStateMachineFactory>().CreateStateMaschine(
                CreateInitialState(),
                this,
                ex => CreateErrorState(ex),
                () => GetType().Name);
        }

        public void OnStateMachineEvent(IStateMachineEvent evt) {
            // Events that arrive before InitStateMaschine has run, or when the factory returned
            // null, are dropped silently.
            if (stateMaschine != null) {
                stateMaschine.OnStateMachineEvent(evt);
            }
        }
        #endregion

        #region communication services
        /// <summary>
        /// The notification events are forwarded to the state machine. GlobalResources has to exist
        /// before AdditionalRibbonItems is read, since it supplies the ribbon icons.
        /// </summary>
        private void InitCommunicationServices() {
            _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();
            EnhancedDataExechange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();
            Notification = ServiceLocator.Current.GetInstance<IEnhancedNotification>();
            Notification.BlockChanged += Notification_BlockChanged;
            Notification.BlockRemoved += Notification_BlockRemoved;
            Notification.OnSystemEvent += Notification_OnSystemEvent;
            Notification.OnCardEvent += Notification_OnCardEvent;
            Notification.OnExtendedLogEvent += Notification_OnExtendedLogEvent;
            CommandExecution = ServiceLocator.Current.GetInstance<IEnhancedCommandExecution>();
            GlobalResources = new GlobalResourceDictionary();
            _fileCache = new Lazy<IFileCache>(() => ServiceLocator.Current.GetInstance<IFileCache>());
        }

        private void Notification_OnExtendedLogEvent(object sender, DixonLogEvent e) {
            OnStateMachineEvent(new DixonBaseInterface.StateMachine.StateMachineEvents.OnDixonLogEventEvent(e));
        }

        #region common services
        [XmlIgnore]
        public ResourceDictionary GlobalResources { get; private set; }

        private IAtgSocket _atgSocket;
        [XmlIgnore]
        public IAtgSocket AtgSocket {
            get => _atgSocket;
            set {
                // Only a changed socket is processed, so handlers are never attached twice. The
                // old socket is detached first, then all three services share the new one; setting
                // null sends a disconnection event instead of a connection event.
                if (_atgSocket != value) {
                    if (_atgSocket != null) {
                        _atgSocket.ConnectionLost -= ConnectionLost;
                        _atgSocket.WaitDisconnect -= WaitDisconnect;
                    }
                    _atgSocket = value;
                    EnhancedDataExechange.Socket = AtgSocket;
                    Notification.Socket = AtgSocket;
                    CommandExecution.Socket = AtgSocket;
                    if (_atgSocket != null) {
                        _atgSocket.ConnectionLost += ConnectionLost;
                        _atgSocket.WaitDisconnect += WaitDisconnect;
                        OnStateMachineEvent(new StateMachineEvents.OnConnectionEvent());
                    } else {
                        OnStateMachineEvent(new StateMachineEvents.OnDisconnectionEvent());
                    }
                }
            }
        }

        private void Notification_BlockChanged(object sender, AbstractBlock e) {
            OnStateMachineEvent(new StateMachineEvents.OnBlockChangedEvent(e));
        }

        private void Notification_BlockRemoved(object sender, BlockRemovedEventArgs e) {
            // Component and index are narrowed to bytes for the state-machine event.
            OnStateMachineEvent(new StateMachineEvents.OnBlockRemovedEvent((byte)e.Component, (byte)e.Index));
        }

        private void Notification_OnSystemEvent(object sender, WendyEvent e) {
            OnStateMachineEvent(new StateMachineEvents.OnSystemEventEvent(e));
        }

        private void Notification_OnCardEvent(object sender, WendyCardEvent e) {
            OnStateMachineEvent(new StateMachineEvents.OnCardEventEvent(e));
        }

        private void ConnectionLost(object sender, Exception e) {
            OnStateMachineEvent(new StateMachineEvents.OnDisconnectionEvent());
            // Lets bindings re-read CurrentUser after the connection drops.
            RaisePropertyChanged(nameof(CurrentUser));
        }

        private void WaitDisconnect(object sender, EventArgs e) {
            OnStateMachineEvent(new StateMachineEvents.OnWaitDisconnectionEvent());
        }

        [XmlIgnore]
        public IEnhancedDataExechange EnhancedDataExechange { get; private set; }
        [XmlIgnore]
        public IEnhancedNotification Notification { get; private set; }

        [XmlIgnore]
        public IEnhancedCommandExecution CommandExecution { get; private set; }
        #endregion
        #endregion

        #region SpecificServices

        public IWendySystem System { get; }

        /// <summary>
        /// forces the refreshment of the event list, with regard to the log filter settings
        /// </summary>
        public CollectionView LogListView {
            // The first read attaches the filter and a descending SeqNr sort to the default view
            // of LogList. Later reads remove and re-add the same handler, which keeps exactly one
            // handler attached while assigning Filter again.
            get {
                if (_logListView == null) {
                    _logListView = (CollectionView)CollectionViewSource.GetDefaultView(LogList);
                    _logListView.Filter += OnFilterLog;
                    _logListView.SortDescriptions.Add(new SortDescription("SeqNr", ListSortDirection.Descending));
                } else {
                    _logListView.Filter -= OnFilterLog;
                    _logListView.Filter += OnFilterLog;
                }
                return _logListView;
            }
        }





        /// <summary>
        /// Filters the log items according to the severity level of the log item and the selected <see cref="LogLevel"/>. The filtering function is used in the <see cref="LogListView"/>.
        /// </summary>
        /// <param name="item">log item</param>
        /// <returns></returns>
        protected bool OnFilterLog(object item) {

            // Anything that is not a SystemLogItemExtended is hidden.
            return (item as SystemLogItemExtended)?.CheckLogLevel(LogLevel, AccessLevel) ?? false;
        }

        /// <summary>
        /// Adds a log item to the log item list.
        /// </summary>
        /// <param name="item">log item to be added</param>
        public void AddLogItem(SystemLogItemExtended item) {
            // Translates the item before buffering, so its text matches the culture current at
            // that moment.
            item.UpdateMessageAndChannelName();
            // Locked because BringBufferedEventsToGui copies and empties the buffer under the same
            // lock.
            lock (evtBuffer) {
                evtBuffer.Add(item);
            }
        }

        private readonly List<SystemLogItemExtended> evtBuffer = new List<SystemLogItemExtended>();

        /// <summary>
        /// Clears all log items.
        /// </summary>
        public void ClearLogItems() {
            // Only LogList is emptied; buffered and held-back items remain and can appear on the
            // next flush.
            UiTaskHandler.DoInGUIASync(() => {
                LogList.Clear();
            });
        }

        /// <summary>
        /// Order of priority: a wrong SD card type gives Error whatever the other flags say;
        /// otherwise a missing card or lost events gives Warning.
        /// </summary>
        public void UpdateState() {
            if (WrongSdCardType)
                State = StateEnum.Error;
            else if (SdCardNotFound || LostEvents)
                State = StateEnum.Warning;
            else
                State = StateEnum.Ok;
        }

        bool sdCardNotFound = false;
        /// <summary>
        /// Raises the change and recomputes State on every set, even when the value is unchanged;
        /// the same holds for the two flags below.
        /// </summary>
        public bool SdCardNotFound {
            get => sdCardNotFound;
            set {
                sdCardNotFound = value;
                RaisePropertyChanged(nameof(SdCardNotFound));
                UpdateState();
            }
        }

        bool wrongSdCardType = false;
        public bool WrongSdCardType {
            get => wrongSdCardType;
            set {
                wrongSdCardType = value;
                RaisePropertyChanged(nameof(WrongSdCardType));
                UpdateState();
            }
        }
        bool lostEvents = false;

        public bool LostEvents {
            get => lostEvents;
            set {
                lostEvents = value;
                RaisePropertyChanged(nameof(LostEvents));
                UpdateState();
            }
        }

        private CollectionView _logListView;
        private IBusyIndicator _busyIndicator;

        public bool IsDefaultViewVisible {
            get {
                // True when the current user lacks AdminWrite.
                return !System.HasUserRight(UserRights.AdminWrite);
            }
        }
        public IUserInfo CurrentUser => System.CurrentUser;

        public virtual void OnCurrentUserRightsChanged() {
            // nothing to do here
        }

        /// <summary>
        /// Gets the selected object.
        /// </summary>
        public object SelectedObject => this;

        #endregion

        #region ICleanUp
        /// <summary>
        /// This function is called when the device is closed.
        /// Removes the view from the navigation history.
        /// </summary>
        public void CleanUp() {
            var navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();
            navigationManager.RemoveFromHistory(_view);
        }
        #endregion
    }
}
