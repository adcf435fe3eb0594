/*
 * The view model behind a device configuration editor. It holds the device being edited
 * (DeviceContext), the configuration loaded for it (CurrentConfig) and the editable profile built
 * from that configuration. It exposes commands to save drafts, send to or receive from the device,
 * revert from history, compare, export and delete. The Profile setter is the hub: it detaches and
 * disposes the old profile, picks the starting group (remembered per profile type in a static
 * dictionary), subscribes to profile and notification changes and rebuilds NotificationList.
 * Profile change flags flow into IsSaved and ConfigType. Device, profile and selection changes
 * call RaiseCanExecuteChanged so bound commands re-evaluate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.UiMessages;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DeviceUtilityConfigureModule.HistoricConfigs;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace DeviceUtilityConfigureModule
{
    /// <summary>
    /// Commands are plain DelegateCommands whose predicates read this object's state; nothing
    /// re-queries them automatically, so every state change that can alter availability must end in
    /// RaiseCanExecuteChanged.
    /// </summary>
    public class EditorViewModel : BindableBase, IEditorCommands, INotifyPropertyChanged, CommonUIInterface.Ribbon.IRibbonApplicationMenuItemContent
    {
        private CommonUIInterface.BusyIndicator.IBusyIndicator _busyIndicator;
        private CommonDeviceInterface.Profile.IConfigProfileManager _configProfileManager;
        private CommonUIInterfaces.UiMessages.IMsgProvider _msgProvider;
        private CommonProjectInterface.Project.IProjectManager _projectManager;
        private CommonDeviceInterfaces.Device.IConfigEditor _configEditor;
        private EditorRibbonApplictionMenuItemSet _editorRibbonApplictionMenuItemSet;
        private I18NResourceDictionary _i18nResources;
        protected CommonUIInterfaces.I18n.Ii18nManager _i18nManager;
        private HistoricConfigsView _historyUI;
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static, so it is shared by every editor instance: maps a profile's runtime type to the
        /// path of the group last selected in it (for example "2-1"), so a newly opened editor of
        /// the same profile type starts on that tab. Access is guarded by locking the dictionary
        /// itself.
        /// </summary>
        private static Dictionary<Type, string> lastEditorTab = new Dictionary<Type, string>();

        /// <summary>
        /// A non-null value means the history panel is open; ShowHistoryDrafts is derived from it
        /// and several command predicates disable themselves while it is set.
        /// </summary>
        public HistoricConfigsView HistoryUI
        {
            get { return _historyUI; }
            protected set
            {
                _historyUI = value;
                RaisePropertyChanged(nameof(HistoryUI));
            }
        }

        /// <summary>
        /// InitEditorCommands runs first because RaiseCanExecuteChanged dereferences every command
        /// field, and any later property setter may call it.
        /// </summary>
        public EditorViewModel()
        {
            InitEditorCommands();

            _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();
            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
            _configProfileManager = ServiceLocator.Current.GetInstance<IConfigProfileManager>();
            _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            _i18nResources = new I18NResourceDictionary { ModuleId = "DeviceUtilityConfigureModule" };
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _configEditor = ServiceLocator.Current.GetInstance<IConfigEditor>();
            _editorRibbonApplictionMenuItemSet = ServiceLocator.Current.GetInstance<EditorRibbonApplictionMenuItemSet>();
        }

        /// <summary>
        /// Starts true; it becomes false when the profile reports changes, when a changed profile
        /// is loaded, or when ConfigType moves from Running to Draft.
        /// </summary>
        private bool _isSaved = true;

        /// <summary>
        /// Localized label for ConfigType looked up in the module's resources; an enum value
        /// without a case yields an empty string, and a resource entry that is not a string yields
        /// null through the as cast.
        /// </summary>
        public string ConfigTypeText
        {
            get
            {
                switch (ConfigType)
                {
                    case ConfigTypeEnum.Empty:
                        return _i18nResources["lblConfigTypeEmpty"] as string;
                    case ConfigTypeEnum.Running:
                        return _i18nResources["lblConfigTypeRunning"] as string;
                    case ConfigTypeEnum.HistoricRunning:
                        return _i18nResources["lblConfigTypeHistoricRunning"] as string;
                    case ConfigTypeEnum.Draft:
                        return _i18nResources["lblConfigTypeDraft"] as string;
                    case ConfigTypeEnum.Default:
                        return _i18nResources["lblConfigTypeDefault"] as string;
                    default:
                        return "";
                }
            }
        }

        private IDeviceConfig _currentConfig;

        public IDeviceConfig CurrentConfig
        {
            get
            {
                return _currentConfig;
            }
            // ConfigName is derived here from the config's last change date, formatted as date and
            // time, so the shown name is always a timestamp; clearing the config clears the name
            // to "".
            set
            {
                _currentConfig = value;
                RaisePropertyChanged(nameof(CurrentConfig));
                ConfigName = _currentConfig == null
                    ? ""
                    : DateAndTimeFormater.ToDisplayDateTime(_currentConfig.LastChangeDate, DateTimeFormatEnum.DateAndTime);
            }
        }

        private ConfigTypeEnum _configType;

        public ConfigTypeEnum ConfigType
        {
            get
            {
                return _configType;
            }
            // Only the Running-to-Draft and Draft-to-Running transitions refresh the commands; any
            // other change, such as Empty to Draft, only notifies ConfigType and ConfigTypeText.
            set
            {
                var raise = false;

                if (_configType == ConfigTypeEnum.Running && value == ConfigTypeEnum.Draft)
                {
                    // Writes the field, not IsSaved, so no IsSaved notification is raised here and
                    // the IsSaved setter, which itself sets ConfigType, is not re-entered.
                    _isSaved = false;
                    raise = true;
                }
                else if (_configType == ConfigTypeEnum.Draft && value == ConfigTypeEnum.Running)
                {
                    raise = true;
                }

                _configType = value;

                RaisePropertyChanged(nameof(ConfigType));
                RaisePropertyChanged(nameof(ConfigTypeText));

                if (raise)
                {
                    RaiseCanExecuteChanged();
                }
            }
        }

        private string _configName;

        public string ConfigName
        {
            get
            {
                return _configName;
            }
            set
            {
                _configName = value;
                RaisePropertyChanged(nameof(ConfigName));
            }
        }

        private bool _showInfo;

        public bool ShowInfo
        {
            get
            {
                return _showInfo;
            }
            set
            {
                _showInfo = value;
                RaisePropertyChanged(nameof(ShowInfo));
            }
        }

        private bool _showWarning;

        public bool ShowWarning
        {
            get
            {
                return _showWarning;
            }
            set
            {
                _showWarning = value;
                RaisePropertyChanged(nameof(ShowWarning));
            }
        }

        private bool _showInfoUnconfigured;

        public bool ShowInfoUnconfigured
        {
            get
            {
                return _showInfoUnconfigured;
            }
            set
            {
                _showInfoUnconfigured = value;
                RaisePropertyChanged(nameof(ShowInfoUnconfigured));
            }
        }

        private IEnumerable<IConfigurableDevice> _otherDeviceList;

        public IEnumerable<IConfigurableDevice> OtherDeviceList
        {
            get
            {
                return _otherDeviceList;
            }
            set
            {
                _otherDeviceList = value;
                RaisePropertyChanged(nameof(OtherDeviceList));
                RaisePropertyChanged(nameof(OtherDeviceListAvailable));
                RaisePropertyChanged(nameof(OtherDeviceListNotAvailable));
            }
        }

        /// <summary>
        /// Count() enumerates the sequence on every read; a null or empty list both count as not
        /// available.
        /// </summary>
        public bool OtherDeviceListAvailable
        {
            get { return OtherDeviceList != null && OtherDeviceList.Count() > 0; }
        }

        public bool OtherDeviceListNotAvailable
        {
            get { return !OtherDeviceListAvailable; }
        }

        private IConfigurableDevice _selectedOtherDevice;

        public IConfigurableDevice SelectedOtherDevice
        {
            get
            {
                return _selectedOtherDevice;
            }
            set
            {
                _selectedOtherDevice = value;
                RaisePropertyChanged(nameof(SelectedOtherDevice));
                // The selected device is one of the inputs whose change must re-evaluate command
                // availability.
                RaiseCanExecuteChanged();
            }
        }

        public bool IsSaved
        {
            get { return _isSaved; }
            // Setting false forces ConfigType to Draft (which may itself refresh the commands);
            // setting true leaves ConfigType unchanged, so a saved draft stays Draft.
            set
            {
                _isSaved = value;

                if (!_isSaved)
                {
                    ConfigType = ConfigTypeEnum.Draft;
                }

                RaisePropertyChanged(nameof(IsSaved));
            }
        }

        private IConfigurableDevice _deviceContext;

        public IConfigurableDevice DeviceContext
        {
            get
            {
                return _deviceContext;
            }
            // Subscriptions go through PropertyChangedEventManager, a weak event, and string.Empty
            // subscribes to all properties. The old device is unhooked before the new one is
            // hooked so only one device drives the handler. The cast throws if a device does not
            // implement INotifyPropertyChanged.
            set
            {
                if (_deviceContext != null)
                {
                    PropertyChangedEventManager.RemoveHandler((INotifyPropertyChanged)(_deviceContext), EditorViewModel_PropertyChanged, string.Empty);
                }
                _deviceContext = value;
                if (_deviceContext != null)
                {
                    PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)(_deviceContext), EditorViewModel_PropertyChanged, string.Empty);
                }
                RaisePropertyChanged(nameof(DeviceContext));
            }
        }

        /// <summary>
        /// Online and config state of the device feed CanSendToDevice, CanReceiveFromDevice and
        /// CanDeleteConfiguration, so either change refreshes all commands.
        /// </summary>
        private void EditorViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OnlineState")
            {
                RaiseCanExecuteChanged();
            }

            if (e.PropertyName == "ConfigState")
            {
                RaiseCanExecuteChanged();
            }
        }

        private AbstractConfigProfile _profile;

        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                // Order matters: unhook and dispose the old profile, clear notifications, assign,
                // choose the starting group, notify, then hook the new profile. Any exception is
                // logged and swallowed, which can leave the new profile assigned but only partly
                // wired.
                try
                {
                    if (_profile != null)
                    {
                        _profile.PropertyChanged -= Profile_PropertyChanged;

                        // Only top-level groups' NotificationItems are subscribed, matching the
                        // top-level scan in NotificationItems_CollectionChanged.
                        foreach (var g in Profile.ConfigGroups)
                        {
                            CollectionChangedEventManager.RemoveHandler((INotifyCollectionChanged)g.NotificationItems, NotificationItems_CollectionChanged);
                        }

                        _profile.Dispose();
                    }

                    NotificationList.Clear();
                    _profile = value;

                    if (_profile != null)
                    {
                        // The starting group is chosen before Profile is announced, so listeners
                        // of the Profile change see a profile with its group already selected.
                        _profile.SelectedGroup = GetDefaultProfileGroup();
                    }

                    RaisePropertyChanged(nameof(Profile));

                    if (_profile != null)
                    {
                        var changableBrowserContentProfile = _profile as IChangableBrowserContentProfile;

                        // Profiles that show content in a browser are told to display it as soon
                        // as they become current.
                        if (changableBrowserContentProfile != null)
                        {
                            changableBrowserContentProfile.ShowInBrowser();
                        }

                        _profile.PropertyChanged += Profile_PropertyChanged;

                        foreach (var g in Profile.ConfigGroups)
                        {
                            CollectionChangedEventManager.AddHandler((INotifyCollectionChanged)g.NotificationItems, NotificationItems_CollectionChanged);
                        }

                        // A profile that already carries changes, for example one built from an
                        // unsaved state, marks the editor unsaved and thus switches ConfigType to
                        // Draft.
                        if (_profile.HasChanges)
                        {
                            IsSaved = false;
                        }

                        RaiseCanExecuteChanged();
                        Profile.EditorDeviceContext = DeviceContext;
                        // Invoked directly with null arguments to build the notification list for
                        // the new profile, since no collection change has happened yet.
                        NotificationItems_CollectionChanged(null, null);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex);
                }

                // Runs after every assignment, including Profile = null when the editor closes.
                GC.Collect();
            }
        }

        /// <summary>
        /// Starts from the first group with a UI, depth first. If a path is remembered for this
        /// profile type, its result replaces that choice even when it is null. A remembered path
        /// that no longer resolves therefore falls back to the first top-level group, not to the
        /// first UI group.
        /// </summary>
        private ProfileConfigGroup GetDefaultProfileGroup()
        {
            var group = GetSubProfileGroupWithUi(_profile.ConfigGroups);

            lock (lastEditorTab)
            {
                if (lastEditorTab.ContainsKey(_profile.GetType()))
                {
                    group = GetConfigGroupFromPath(_profile.ConfigGroups, lastEditorTab[_profile.GetType()]);
                }
            }

            return group ?? _profile.ConfigGroups.FirstOrDefault();
        }

        /// <summary>
        /// Pre-order depth-first search: a group with HasUi wins before any of its children;
        /// returns null when no group in the tree has a UI.
        /// </summary>
        private ProfileConfigGroup GetSubProfileGroupWithUi(IEnumerable<ProfileConfigGroup> groups)
        {
            foreach (var g in groups)
            {
                if (g.HasUi)
                {
                    return g;
                }

                var subGroup = GetSubProfileGroupWithUi(g.ConfigGroups);

                if (subGroup != null)
                {
                    return subGroup;
                }
            }

            return null;
        }

        /// <summary>
        /// HasChanges drives IsSaved: true changes set IsSaved false (and ConfigType Draft);
        /// clearing changes sets IsSaved true but leaves ConfigType as it is.
        /// </summary>
        private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                IsSaved = !Profile.HasChanges;
                RaiseCanExecuteChanged();
            }

            if (e.PropertyName == "CheckLevel")
            {
                RaiseCanExecuteChanged();
            }

            // nameof yields "SelectedGroup". Each selection is stored as a path for this profile
            // type; if the group is not found in the tree, null is stored and the next open falls
            // back to the first top-level group.
            if (e.PropertyName == nameof(_profile.SelectedGroup))
            {
                lock (lastEditorTab)
                {
                    lastEditorTab[_profile.GetType()] = GetConfigGroupPath(Profile.ConfigGroups, Profile.SelectedGroup);
                }
            }
        }

        /// <summary>
        /// Builds a dash-separated index path by depth-first search, using Equals to match.
        /// Example: the second child of the third top-level group gives "2-1". The index only
        /// advances after the subtree was searched, so each segment is the position within its own
        /// level. Returns null when grp is not in the tree.
        /// </summary>
        public static string GetConfigGroupPath(IEnumerable<ProfileConfigGroup> list, ProfileConfigGroup grp)
        {
            int i = 0;

            foreach (var group in list)
            {
                if (group.Equals(grp))
                {
                    return i.ToString();
                }

                var result = GetConfigGroupPath(group.ConfigGroups, grp);

                if (result != null)
                {
                    return i.ToString() + "-" + result;
                }

                i++;
            }

            return null;
        }

        /// <summary>
        /// Inverse of GetConfigGroupPath. Example "2-1": split to ["2","1"], take ElementAt(2) of
        /// the top level, then recurse into its ConfigGroups with "1". A null list, empty path,
        /// non-numeric segment or out-of-range index returns null instead of throwing.
        /// </summary>
        public static ProfileConfigGroup GetConfigGroupFromPath(IEnumerable<ProfileConfigGroup> list, string path)
        {
            if (list == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            var pathComponents = path.Split('-');
            var i = 0;

            if (!int.TryParse(pathComponents[0], out i))
            {
                return null;
            }

            if (i < 0 || i >= list.Count())
            {
                return null;
            }

            var group = list.ElementAt(i);

            if (pathComponents.Count() == 1)
            {
                return group;
            }

            return GetConfigGroupFromPath(group.ConfigGroups, string.Join("-", pathComponents.Skip(1)));
        }

        /// <summary>
        /// Readonly and exposed as the same instance, so it is cleared and refilled rather than
        /// replaced and bindings keep one collection.
        /// </summary>
        private readonly ObservableCollection<EditorViewNotificationItem> _notificationList = new ObservableCollection<EditorViewNotificationItem>();

        /// <summary>
        /// Rebuilds the whole list from scratch on any change, ignoring sender and arguments. Items
        /// come only from top-level groups, each wrapped in a new EditorViewNotificationItem.
        /// Duplicates are skipped as judged by that type's equality.
        /// </summary>
        private void NotificationItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotificationList.Clear();

            if (Profile != null)
            {
                if (Profile.ConfigGroups.Any(g => g.NotificationItems.Count > 0))
                {
                    foreach (var g in Profile.ConfigGroups)
                    {
                        foreach (var notificationItem in g.NotificationItems)
                        {
                            var item = new EditorViewNotificationItem(notificationItem);

                            if (!NotificationList.Contains(item))
                            {
                                NotificationList.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null or unknown profile closes at once. A profile with check errors asks whether to
        /// close anyway; Yes closes without saving and publishes a config list change, No keeps the
        /// editor open. Otherwise pending changes are saved first and the editor closes only if
        /// Save succeeds. The list change is published in both cases. With no device, nothing
        /// happens.
        /// </summary>
        private void Close()
        {
            if (Profile != null && Profile is UnknownConfigProfile == false)
            {
                if (Profile.CheckLevel == CheckLevel.Error)
                {
                    if (this._msgProvider.ShowModalMsg(_i18nResources["lblWarning"] as string, _i18nResources["msgCloseWarningCheckFail"] as string, ButtonSetEnum.YesNo, ErrorLevelEnum.Warning, new ButtonStrings("lblCloseBtn", "lblDontCloseBtn", null, null, _i18nManager)) == ResultEnum.Yes)
                    {
                        RaiseOnClosingEvent();
                        RaiseDeviceConfigListChanged(DeviceContext.Key);
                    }
                    return;
                }

                if (DeviceContext != null)
                {
                    if (Profile.HasChanges || !IsSaved)
                    {
                        if (Save(false))
                        {
                            RaiseOnClosingEvent();
                        }
                    }
                    else
                    {
                        RaiseOnClosingEvent();
                    }

                    RaiseDeviceConfigListChanged(DeviceContext.Key);
                    return;
                }
            }
            else
            {
                RaiseOnClosingEvent();
            }
        }

        private bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Raised just before the profile is released; handlers receive a new CancelEventArgs each
        /// time.
        /// </summary>
        public event EventHandler<CancelEventArgs> OnClosing;

        /// <summary>
        /// After notifying handlers, clearing Profile unhooks and disposes the current profile
        /// through the Profile setter.
        /// </summary>
        private void RaiseOnClosingEvent()
        {
            if (OnClosing != null)
            {
                OnClosing(this, new CancelEventArgs());
            }

            Profile = null;
        }

        /// <summary>
        /// Published through the Prism event aggregator with the device key, so views listing that
        /// device's configurations can refresh.
        /// </summary>
        private void RaiseDeviceConfigListChanged(IDeviceKey key)
        {
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeviceConfigListChangedEvent>().Publish(key);
        }

        /// <summary>
        /// Compares the project's running config for the device with the loaded one. With an
        /// unconfigured running config, the unconfigured hint shows if the loaded config is
        /// configured. Otherwise ShowInfo means the loaded config is newer and ShowWarning that the
        /// running one is newer; equal dates clear both. No running config shows the unconfigured
        /// hint. DeviceContext must be set whenever CurrentConfig is.
        /// </summary>
        private void CheckPossibleMessages()
        {
            var cc = CurrentConfig;

            if (cc == null)
            {
                return;
            }

            var rc = _projectManager.CurrentProject.GetRunningConfig(DeviceContext.Key);

            if (rc != null)
            {
                if (rc.IsUnconfigured)
                {
                    ShowInfoUnconfigured = !cc.IsUnconfigured;
                }
                else
                {
                    ShowInfo = rc.LastChangeDate < cc.LastChangeDate;
                    ShowWarning = rc.LastChangeDate > cc.LastChangeDate;
                }
            }
            else
            {
                ShowInfoUnconfigured = true;
            }
        }

        /// <summary>
        /// Without a profile this is the initial load: the banners are evaluated and a profile is
        /// built from CurrentConfig, with a build failure reported as a message. With a profile,
        /// the user must confirm before edits are discarded by rebuilding from CurrentConfig.
        /// </summary>
        private void ResetChanges()
        {
            if (Profile == null)
            {
                CheckPossibleMessages();

                try
                {
                    Profile = _configProfileManager.CreateProfileFromConfig(CurrentConfig);
                }
                catch (Exception ex)
                {
                    _msgProvider.ShowMsg("Unknown or corrupted profile: " + ex.Message, ErrorLevelEnum.Error, null);
                }
            }
            else
            {
                if (_msgProvider.ShowModalMsg(_i18nResources["lblResetChanges"] as string, _i18nResources["msgResetChanges"], ButtonSetEnum.OkCancel, ErrorLevelEnum.Warning, new ButtonStrings("lblResetBtn", "lblDontResetBtn", null, null, _i18nManager)) == ResultEnum.OK)
                {
                    Profile = _configProfileManager.CreateProfileFromConfig(CurrentConfig);
                }
            }
        }

        private bool CanResetChanges()
        {
            return true;
        }

        private void New()
        {
            _editorRibbonApplictionMenuItemSet.ShowNew();
        }

        private bool CanNew()
        {
            return !ShowHistoryDrafts;
        }

        /// <summary>
        /// Sending requires a device the user may configure and that is in the Configurable state,
        /// a config that is not already the running one, a closed history panel, and a known
        /// profile without check errors that allows save and close.
        /// </summary>
        public bool CanSendToDevice
        {
            get
            {
                return
                    DeviceContext != null &&
                    DeviceContext.IsUserAllowedToConfigure() &&
                    ConfigType != ConfigTypeEnum.Running &&
                    !ShowHistoryDrafts &&
                    DeviceContext.OnlineState == OnlineStateEnum.Configurable &&
                    Profile != null && Profile.CheckLevel != CheckLevel.Error && Profile is UnknownConfigProfile == false &&
                    Profile.IsSaveAndCloseAllowed;
            }
        }

        /// <summary>
        /// Checks availability again because the method can be reached directly. A fresh default
        /// config is filled with the profile's values using the SEND_FROM_EDITOR context. A
        /// non-null new running config in the callback means success: banners are cleared and the
        /// editor closes.
        /// </summary>
        private void SendToDevice()
        {
            if (CanSendToDevice)
            {
                var config = Profile.CreateNewDefaultConfig();
                var context = new ReadWriteContextImpl
                {
                    Type = WriteContextType.SEND_FROM_EDITOR
                };

                Profile.WriteToContainerSpecial(config, context);

                Helper.SendConfigHelper.SendToDevice(DeviceContext, config, newRunningConfig =>
                {
                    if (newRunningConfig != null)
                    {
                        ShowInfo = false;
                        ShowWarning = false;
                        ShowInfoUnconfigured = false;
                        RaiseOnClosingEvent();
                    }
                }, true);
            }
        }

        /// <summary>
        /// Unlike sending, this does not check the user's permission or the profile's check level;
        /// any loaded profile will do.
        /// </summary>
        public bool CanReceiveFromDevice
        {
            get
            {
                return !ShowHistoryDrafts &&
                       DeviceContext != null &&
                       DeviceContext.OnlineState == OnlineStateEnum.Configurable &&
                       Profile != null;
            }
        }

        private void ReceiveFromDevice()
        {
            if (CanReceiveFromDevice)
            {
                Func<ITaskInfo, IDeviceConfig> receiveTask = ti =>
                    {
                        return DeviceContext.RecvConfig();
                    };

                // Runs synchronously before the receive is queued, so drafts newer than the
                // running config are removed even if the receive then fails.
                DeleteLatestDraft();

                Action<Exception, IDeviceConfig> receiveCallback = (ex, receivedConfig) =>
                    {
                        if (ex == null)
                        {
                            // CurrentConfig and Profile are replaced first. Setting ConfigType to
                            // Running and IsSaved to true afterwards overrides any Draft state the
                            // new profile's HasChanges may have caused in the Profile setter.
                            DeviceContext.CheckConfigState();
                            CurrentConfig = receivedConfig;
                            Profile = _configProfileManager.CreateProfileFromConfig(CurrentConfig);
                            ConfigType = ConfigTypeEnum.Running;
                            IsSaved = true;

                            ShowInfo = false;
                            ShowWarning = false;
                            ShowInfoUnconfigured = false;
                        }
                        else
                        {
                            _msgProvider.ShowMsg(
                                   DeviceContext != null ? DeviceContext.DisplayName : "",
                                   _i18nResources["msgCfgReceiveError"] as string,
                                   ErrorLevelEnum.Error);
                        }
                    };

                _busyIndicator.QueueBusyTask(receiveTask, receiveCallback, _i18nResources["lblReceivingConfiguration"], false, false);
            }
        }

        /// <summary>
        /// Deletes each of the device's named configs if the running config is unconfigured or
        /// older than it. Example: running config changed at 10:00, a draft at 11:00 is deleted and
        /// one at 09:00 is kept. Without a running config nothing is deleted. Each failure is
        /// logged and the loop continues.
        /// </summary>
        private void DeleteLatestDraft()
        {
            var device = DeviceContext;

            if (device != null)
            {
                var project = _projectManager.CurrentProject;
                var rc = device.RunningConfigGen;

                foreach (var n in project.GetConfigNames(device.Key))
                {
                    try
                    {
                        var c = project.GetNamedConfig(device.Key, n);

                        if (rc != null)
                        {
                            if (rc.IsUnconfigured || rc.LastChangeDate < c.LastChangeDate)
                            {
                                project.DeleteNamedConfig(device.Key, n);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Warn("Unable to delete the config", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Saving needs a device and a known profile without check errors, and something to save:
        /// profile changes or the unsaved flag.
        /// </summary>
        private bool CanSave()
        {
            return
                DeviceContext != null &&
                Profile != null &&
                Profile.CheckLevel != CheckLevel.Error &&
                Profile is UnknownConfigProfile == false &&
                (Profile.HasChanges || !IsSaved);
        }

        private bool Save(bool bWithMsg = false)
        {
            if (CanSave() == false)
            {
                return false;
            }

            // SetLastChange is applied both before and after the profile writes its values, so the
            // change stamp is the last thing set on the new config.
            var c = this.Profile.CreateNewDefaultConfig();
            this._configEditor.SetLastChange(c);
            this.Profile.WriteToContainer(c);
            this._configEditor.SetLastChange(c);

            this.CurrentConfig = c;
            this.ConfigType = ConfigTypeEnum.Draft;

            // Rebuilding the profile from the saved config gives the editor a profile without
            // pending changes; the previous profile is disposed by the Profile setter.
            this.Profile = this._configProfileManager.CreateProfileFromConfig(this.CurrentConfig);

            var name = "";

            // ConfigType was set to Draft just above, so the config is stored under the name
            // "Draft".
            if (this.ConfigType == ConfigTypeEnum.Draft)
            {
                name = "Draft";
            }

            // For a device whose online state is Empty the saved config becomes the device's
            // running config; otherwise it is stored as a named config in the current project.
            if (this.DeviceContext.OnlineState == OnlineStateEnum.Empty)
            {
                this.DeviceContext.RunningConfigGen = c;
            }
            else
            {
                this._projectManager.CurrentProject.SetNamedConfig(this.DeviceContext.Key, c, name);
            }

            if (bWithMsg)
            {
                _msgProvider.ShowMsg(
                                string.Format(_i18nResources["msgSavedAs"] as string, DateAndTimeFormater.ToDisplayDateTime(CurrentConfig.LastChangeDate, DateTimeFormatEnum.DateAndTime)),
                                ErrorLevelEnum.Info,
                                1000);
            }

            // Set last, after the rebuilt profile's HasChanges handling in the Profile setter.
            IsSaved = true;

            return true;
        }

        public bool ShowHistoryDrafts
        {
            get
            {
                return HistoryUI != null;
            }
            // Opening: for a browser-content profile in Draft, the current edits are copied into a
            // temporary profile, recording UiOrder and CheckLevel of each group not Ok. While
            // history is open, history profiles call ShowInBrowser on themselves. Closing restores
            // the recorded check levels by UiOrder and makes the copy current again, or re-shows
            // the current browser profile; the first group is then selected.
            set
            {
                if (value)
                {
                    if (Profile is IChangableBrowserContentProfile && ConfigType == ConfigTypeEnum.Draft)
                    {
                        var c = Profile.CreateNewDefaultConfig().Clone();
                        this._configEditor.SetLastChange(c);
                        Profile.WriteToContainer(c);
                        this._configEditor.SetLastChange(c);

                        latestDraftOfBrowserProfile = new TempChangableBrowserContentProfile(_configProfileManager.CreateProfileFromConfig(c), new List<NotOkConfigGroup>());

                        foreach (var group in Profile.ConfigGroups.Where(x => x.CheckLevel != CheckLevel.Ok))
                        {
                            latestDraftOfBrowserProfile.NotOkGroupItems.Add(new NotOkConfigGroup(group.UiOrder, group.CheckLevel));
                        }
                    }
                    else
                    {
                        latestDraftOfBrowserProfile = null;
                    }

                    // The history view and its view model are created only once per opening. The
                    // view model's Profile is watched through a weak handler, and the handler is
                    // called once so a profile already selected is shown.
                    if (HistoryUI == null)
                    {
                        HistoricConfigsView view = new HistoricConfigsView();
                        _historicConfigsViewModel = new HistoricConfigsViewModel();
                        _historicConfigsViewModel.DeviceContext = this.DeviceContext;
                        PropertyChangedEventManager.AddHandler(_historicConfigsViewModel, History_ProfileChanged, "Profile");
                        view.DataContext = this._historicConfigsViewModel;
                        HistoryUI = view;
                        History_ProfileChanged(null, null);
                    }
                }
                else
                {
                    HistoryUI = null;

                    if ((latestDraftOfBrowserProfile?.Profile ?? Profile) is IChangableBrowserContentProfile changablebrowserContentProfile)
                    {
                        if (latestDraftOfBrowserProfile != null)
                        {
                            foreach (var group in latestDraftOfBrowserProfile.NotOkGroupItems)
                            {
                                var draftGroup = latestDraftOfBrowserProfile.Profile.ConfigGroups.FirstOrDefault(x => x.UiOrder == group.UiOrder);

                                if (draftGroup != null)
                                {
                                    draftGroup.CheckLevel = group.CheckLevel;
                                }
                            }

                            Profile = latestDraftOfBrowserProfile.Profile;
                        }
                        else
                        {
                            changablebrowserContentProfile.ShowInBrowser();
                        }

                        Profile.SelectedGroup = Profile.ConfigGroups.FirstOrDefault();
                    }
                }

                RaisePropertyChanged(nameof(ShowHistoryDrafts));
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Invoked when the history view model's Profile changes, and once with null arguments on
        /// opening; only browser-content profiles are displayed.
        /// </summary>
        private void History_ProfileChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this._historicConfigsViewModel?.Profile is IChangableBrowserContentProfile changablebrowserContentProfile)
            {
                changablebrowserContentProfile.ShowInBrowser();
            }
        }

        /// <summary>
        /// Opens a clone of the selected historic config in this editor through the helper. On
        /// success ConfigType becomes Running only if the chosen item was the running config,
        /// otherwise Draft. The profile is marked changed so it can be saved, history closes and
        /// banners clear. If the helper refuses, a modal error is shown.
        /// </summary>
        private void Revert()
        {
            if (!CanRevert())
            {
                return;
            }

            var oldConfig = HistoryUI.ViewModel.SelectedItem.Config;

            if (Helper.OpenConfigInEditorHelper.TryOpen(this, oldConfig.Clone()))
            {
                ConfigType = (HistoryUI.ViewModel.SelectedItem.ConfigType == ConfigTypeEnum.Running) ? ConfigTypeEnum.Running : ConfigTypeEnum.Draft;
                Profile.SetHasChanges();
                this.ShowHistoryDrafts = false;
                ShowInfo = false;
                ShowWarning = false;
            }
            else
            {
                _msgProvider.ShowModalMsg(
                    _i18nResources["lblError"] as string,
                    _i18nResources["msgUnableToRevertToNewerConfig"],
                    ButtonSetEnum.Ok,
                    ErrorLevelEnum.Error,
                    null);
            }
        }

        /// <summary>
        /// Reverting is only possible while history is open and an entry is selected.
        /// </summary>
        private bool CanRevert()
        {
            if (ShowHistoryDrafts)
            {
                return HistoryUI?.ViewModel?.SelectedItem != null;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Refreshes ten of the commands and notifies CanReceiveFromDevice and CanSendToDevice,
        /// which are properties and so need explicit notification. _saveAsBytesCmd has no
        /// CanExecute predicate and is not refreshed here.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            _closeCmd.RaiseCanExecuteChanged();
            _resetChangesCmd.RaiseCanExecuteChanged();
            _newCmd.RaiseCanExecuteChanged();
            _sendCmd.RaiseCanExecuteChanged();
            _saveCmd.RaiseCanExecuteChanged();
            _reloadCmd.RaiseCanExecuteChanged();
            _revertCmd.RaiseCanExecuteChanged();
            this._exportConfigCmd.RaiseCanExecuteChanged();
            this._deleteConfigurationCmd.RaiseCanExecuteChanged();
            this._compareCmd.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(CanReceiveFromDevice));
            RaisePropertyChanged(nameof(CanSendToDevice));
        }

        private void InitEditorCommands()
        {
            this._closeCmd = new DelegateCommand(Close, CanClose);
            this._resetChangesCmd = new DelegateCommand(ResetChanges, CanResetChanges);
            this._newCmd = new DelegateCommand(New, CanNew);
            this._sendCmd = new DelegateCommand(SendToDevice, () => { return CanSendToDevice; });
            // Wrapped in a lambda to discard Save's bool result and use its default of no
            // confirmation message.
            this._saveCmd = new DelegateCommand(() => { Save(); }, CanSave);
            this._saveAsBytesCmd = new DelegateCommand(SaveAsBytes);
            this._reloadCmd = new DelegateCommand(ReceiveFromDevice, () => { return CanReceiveFromDevice; });
            this._revertCmd = new DelegateCommand(Revert, CanRevert);
            this._exportConfigCmd = new DelegateCommand(this.ExportConfig, this.CanExportConfig);
            this._deleteConfigurationCmd = new DelegateCommand(this.DeleteConfiguration, this.CanDeleteConfiguration);
            this._compareCmd = new DelegateCommand(this.Compare, this.CanCompare);
        }

        public System.Windows.Input.ICommand NewCmd
        {
            get
            {
                return this._newCmd;
            }
        }

        public System.Windows.Input.ICommand SendCmd
        {
            get
            {
                return this._sendCmd;
            }
        }

        public System.Windows.Input.ICommand ReloadCmd
        {
            get
            {
                return this._reloadCmd;
            }
        }

        public System.Windows.Input.ICommand SaveCmd
        {
            get
            {
                return this._saveCmd;
            }
        }

        public System.Windows.Input.ICommand ResetChangesCmd
        {
            get
            {
                return this._resetChangesCmd;
            }
        }

        public System.Windows.Input.ICommand CloseCmd
        {
            get
            {
                return this._closeCmd;
            }
        }

        public System.Windows.Input.ICommand CompareCmd
        {
            get
            {
                return this._compareCmd;
            }
        }

        public System.Windows.Input.ICommand ExportConfigCmd
        {
            get
            {
                return this._exportConfigCmd;
            }
        }

        public System.Windows.Input.ICommand DeleteConfigurationCmd
        {
            get
            {
                return this._deleteConfigurationCmd;
            }
        }

        /// <summary>
        /// Copy of the draft taken when the history panel opens for a browser-content profile in
        /// Draft; null when no copy was taken.
        /// </summary>
        private TempChangableBrowserContentProfile latestDraftOfBrowserProfile;

        private HistoricConfigsViewModel _historicConfigsViewModel;

        private DelegateCommand _newCmd;

        private DelegateCommand _sendCmd;

        private DelegateCommand _reloadCmd;

        private DelegateCommand _saveCmd;

        private DelegateCommand _resetChangesCmd;

        private DelegateCommand _closeCmd;

        private DelegateCommand _compareCmd;

        private DelegateCommand _exportConfigCmd;

        private DelegateCommand _deleteConfigurationCmd;

        private DelegateCommand _revertCmd;

        private DelegateCommand _saveAsBytesCmd;

        /// <summary>
        /// Comparing needs unsaved profile changes on a known profile and a device, with history
        /// closed.
        /// </summary>
        private bool CanCompare()
        {
            return !ShowHistoryDrafts && DeviceContext != null && Profile != null && Profile is UnknownConfigProfile == false && Profile.HasChanges;
        }

        /// <summary>
        /// Uses the first registered report that is an AbstractReport of ConfigDiffReportSource and
        /// passes the device, cast to IReportable (null if it is not one), together with the
        /// profile's report items. Without such a report nothing happens.
        /// </summary>
        private void Compare()
        {
            var report = ServiceLocator.Current.GetAllInstances<IReport>().FirstOrDefault(r => r is AbstractReport<ConfigDiffReportSource>);

            var reportableDevice = DeviceContext as IReportable;
            var diffReportable = new ConfigDiffReportable(new List<object> { reportableDevice, Profile.GetReportItems(0) });

            if (report != null)
            {
                report.ShowReport(diffReportable);
            }
        }

        /// <summary>
        /// Only configs that implement IShowStructure are filled from the profile and displayed;
        /// nothing is saved to the project or the device.
        /// </summary>
        private void SaveAsBytes()
        {
            if (Profile == null)
            {
                return;
            }

            var config = Profile.CreateNewDefaultConfig();

            if (config is IShowStructure showStructure)
            {
                Profile.WriteToContainer(config);
                showStructure.ShowStructure();
            }
        }

        public System.Windows.Input.ICommand RevertCmd
        {
            get
            {
                return this._revertCmd;
            }
        }

        public System.Windows.Input.ICommand SaveAsBytesCmd
        {
            get
            {
                return this._saveAsBytesCmd;
            }
        }

        /// <summary>
        /// Like sending, a fresh default config is filled with the profile's values, here in the
        /// EXPORT_TO_FILE context, and handed to the project manager for writing. Profile must be
        /// non-null, which CanExportConfig ensures for the command.
        /// </summary>
        private void ExportConfig()
        {
            var deviceConfig = Profile.CreateNewDefaultConfig();
            var context = new ReadWriteContextImpl
            {
                Type = WriteContextType.EXPORT_TO_FILE
            };
            Profile.WriteToContainerSpecial(deviceConfig, context);

            _projectManager.WriteConfigToFile(deviceConfig);
        }

        private bool CanExportConfig()
        {
            return !ShowHistoryDrafts && Profile != null && Profile is UnknownConfigProfile == false;
        }

        /// <summary>
        /// Callback assigned from outside; CallCloseMenu invokes it only when one is set.
        /// </summary>
        public Action CloseMenu { get; set; }

        private void CallCloseMenu()
        {
            if (CloseMenu != null)
            {
                CloseMenu();
            }
        }

        /// <summary>
        /// Virtual devices are excluded; otherwise the user must be allowed to delete and the
        /// device must be Configurable or Passive.
        /// </summary>
        private bool CanDeleteConfiguration()
        {
            if (ShowHistoryDrafts || DeviceContext == null || DeviceContext.Key.IsVirtual)
            {
                return false;
            }

            return
                DeviceContext != null &&
                DeviceContext.IsUserAllowedToDeleteConfiguration() &&
                (DeviceContext.OnlineState == OnlineStateEnum.Configurable || DeviceContext.OnlineState == OnlineStateEnum.Passive);
        }

        /// <summary>
        /// The device asks for confirmation and a refusal ends here. The delete itself runs as a
        /// busy task; the banners are cleared as soon as it is queued, before the result is known.
        /// Exceptions from confirming or queueing are shown as an error and logged.
        /// </summary>
        private void DeleteConfiguration()
        {
            if (!CanDeleteConfiguration())
            {
                return;
            }

            try
            {
                if (!DeviceContext.HasConfirmedDeleteConfiguration())
                {
                    return;
                }

                this._busyIndicator.QueueBusyTask<bool>(DeleteConfigurationTask, DeleteConfigurationTaskCallback, this._i18nResources["msgDeletingConfiguration"], false, false);

                ShowInfo = false;
                ShowWarning = false;
                ShowInfoUnconfigured = false;
            }
            catch (Exception ex)
            {
                _msgProvider.ShowMsg(_i18nResources["msgCfgSendError"], ErrorLevelEnum.Error, null);
                Log.Error(ex, ex);
            }
        }

        /// <summary>
        /// A user abort is rethrown so the callback can recognise it. An
        /// EnhancedCommandErrorException with error code 26 additionally calls
        /// ShowModalRightsOkSystemProgramStateLocked. Every other failure is logged and reported as
        /// false.
        /// </summary>
        private bool DeleteConfigurationTask(ITaskInfo tinfo)
        {
            try
            {
                DeviceContext.DeleteConfiguration();
                return true;
            }
            catch (AbortByUserException)
            {
                throw;
            }
            catch (EnhancedCommandErrorException ex)
            {
                if (26u == ex.ErrorCode)
                {
                    CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
                }

                Log.Error("Error while deleting configuration", ex);
            }
            catch (Exception ex)
            {
                Log.Error("Error while deleting configuration", ex);
            }

            return false;
        }

        /// <summary>
        /// A user abort ends silently. Success closes the editor, releasing the profile, then shows
        /// an info message with the device name. Otherwise a failure message is shown.
        /// </summary>
        private void DeleteConfigurationTaskCallback(Exception ex, bool success)
        {
            if (ex is AbortByUserException)
            {
                return;
            }

            if (success)
            {
                RaiseOnClosingEvent();
                _msgProvider.ShowMsg(DeviceContext != null ? DeviceContext.DisplayName : "", _i18nResources["msgDeleteConfigurationSuccesfull"] as string, ErrorLevelEnum.Info);
            }
            else
            {
                _msgProvider.ShowMsg(DeviceContext != null ? DeviceContext.DisplayName : "", _i18nResources["msgDeleteConfigurationFailed"] as string, ErrorLevelEnum.Error);
            }
        }

        /// <summary>
        /// Bound list of the current profile's notifications; always the same collection instance,
        /// refilled by NotificationItems_CollectionChanged.
        /// </summary>
        public ObservableCollection<EditorViewNotificationItem> NotificationList
        {
            get
            {
                return _notificationList;
            }
        }
    }
}
