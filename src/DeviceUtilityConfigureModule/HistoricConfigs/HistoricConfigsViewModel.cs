/*
 * Shows, for one device, the configurations stored in the current project and turns the selected
 * one into an editable profile. UpdateList rebuilds NamedConfigList from the named configs, the
 * current running config and its history, then selects the newest entry. The list is rebuilt when
 * the project changes, when DeviceContext is set and when a DeviceConfigListChangedEvent arrives.
 * Selecting an item makes _configProfileManager create a Profile. The path of that profile's
 * selected group is kept in lastEditorTab, so switching items keeps the user on the same group.
 */
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.UiTaskHandler;
using DeviceUtilityConfigureModule.DeviceUtilityManager;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DeviceUtilityConfigureModule.HistoricConfigs
{
    public class HistoricConfigsViewModel : BindableBase
    {
        private readonly IProjectManager _projectmanager;
        private IProject _project;
        private ConfigListItem _selectedItem;
        private readonly CommonDeviceInterfaces.Device.IConfigEditor _configEditor;
        private ObservableCollection<ConfigListItem> _namedConfigList = new ObservableCollection<ConfigListItem>();

        private IConfigurableDevice _deviceContext;
        private AbstractConfigProfile _profile;
        private readonly IEventAggregator _eventAggregator;
        private readonly IConfigProfileManager _configProfileManager;
        /// <summary>
        /// Path of the group last selected in any profile; Profile_PropertyChanged writes it, and
        /// assigning a new Profile reads it.
        /// </summary>
        private String lastEditorTab;

        public HistoricConfigsViewModel()
        {
            try
            {
                _configEditor = ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.Device.IConfigEditor>();
                _projectmanager = ServiceLocator.Current.GetInstance<IProjectManager>();

                _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                _configProfileManager = ServiceLocator.Current.GetInstance<IConfigProfileManager>();
                _eventAggregator.GetEvent<DeviceConfigListChangedEvent>().Subscribe(this.OnDeviceConfigListChanged);

                // PropertyChangedEventManager is the WPF weak-event manager, so this subscription
                // alone does not keep the view model alive through the project manager. It reacts
                // only to changes of CurrentProject.
                PropertyChangedEventManager.AddHandler(_projectmanager, Projectmanager_CurrentProjectChanged, "CurrentProject");

                // Goes through the setter, so UpdateList runs at once; entries appear only once
                // DeviceContext is also set.
                Project = _projectmanager.CurrentProject;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The device key is ignored; the list is rebuilt for whatever DeviceContext is current.
        /// </summary>
        private void OnDeviceConfigListChanged(IDeviceKey deviceKey)
        {
            UpdateList();
        }

        private void Projectmanager_CurrentProjectChanged(object sender, PropertyChangedEventArgs e)
        {
            Project = _projectmanager.CurrentProject;
        }

        private void UpdateList()
        {
            // With no project the method returns before clearing, so the previous entries stay in
            // the list.
            if (Project==null) return;

            UiTaskHandler.DoInGUISync(() =>
            {
                NamedConfigList.Clear();

                // With no device the list is only cleared, and SelectedItem keeps its previous
                // value.
                if (_deviceContext != null)
                {
                    var deviceKey = _deviceContext.Key;

                    foreach (var configName in Project.GetConfigNames(deviceKey))
                    {
                        IDeviceConfig config = this._projectmanager.CurrentProject.GetNamedConfig(deviceKey, configName);
                        var newItem = new ConfigListItem(configName, config, ConfigTypeEnum.SendConfig);
                        NamedConfigList.Add(newItem);
                    }

                    var runningConfig = Project.GetRunningConfig(_deviceContext.Key);
                    
                    // An unconfigured running config is not listed, but it still decides which
                    // history entries appear below.
                    if (runningConfig!=null && !runningConfig.IsUnconfigured)
                    {
                        var newCurrentConfig = new ConfigListItem("RunningConfig-Current", runningConfig, ConfigTypeEnum.Running);
                        NamedConfigList.Add(newCurrentConfig);
                    }
                    
                    foreach (var config in Project.GetConfigHistory(_deviceContext.Key))
                    {
                        // A history entry is added when there is no running config, or when the
                        // entry is configured and either the running config is unconfigured or the
                        // dates differ. A matching LastChangeDate therefore skips the history copy
                        // of the running config already listed above.
                        if (runningConfig == null || (!config.IsUnconfigured && (runningConfig.IsUnconfigured || runningConfig.LastChangeDate != config.LastChangeDate)))
                        {
                            NamedConfigList.Add(new ConfigListItem(
                              "RunningConfig-" + DateAndTimeFormater.ToDisplayDateTime(config.LastChangeDate, DateTimeFormatEnum.DateAndTime),
                              config, ConfigTypeEnum.HistoricRunning));
                        }
                    }

                    // Each read of NamedConfigList returns the items sorted by LastChangeDate,
                    // newest first, so this picks the newest entry of any type. Assigning it
                    // builds the Profile.
                    SelectedItem = NamedConfigList.FirstOrDefault();
                }

                RaisePropertyChanged("NamedConfigList");
            });
        }

        public ObservableCollection<ConfigListItem> NamedConfigList
        {
            get
            {
                // Every read replaces the backing collection with a freshly sorted copy. Items
                // added in UpdateList are therefore re-sorted on the next read, and a binding
                // keeps the old instance until the NamedConfigList change is raised.
                _namedConfigList = new ObservableCollection<ConfigListItem>(_namedConfigList.OrderByDescending(i => i.Config.LastChangeDate));
                return _namedConfigList;
            }
        }

        public IProject Project
        {
            get
            {
                return this._project;
            }
            private set
            {
                this._project = value;
                UpdateList();
            }
        }

        public IConfigurableDevice DeviceContext
        {
            get
            {
                return this._deviceContext;
            }
            set
            {
                _deviceContext = value;
                UpdateList();
            }
        }

        public AbstractConfigProfile Profile
        {
            get
            {
                return this._profile;
            }
            set
            {
                // Detach from the old profile so it can no longer update lastEditorTab.
                if (this._profile != null)
                {
                    this._profile.PropertyChanged -= Profile_PropertyChanged;
                }

                this._profile = value;
                RaisePropertyChanged("Profile");

                if (this._profile != null)
                {
                    ProfileConfigGroup group = null;

                    // Restore the group at the remembered path; if that path does not exist in the
                    // new profile, fall back to the first group.
                    group = EditorViewModel.GetConfigGroupFromPath(this._profile.ConfigGroups, this.lastEditorTab);
                    if (group != null)
                    {
                        this._profile.SelectedGroup = group;
                    }
                    else
                    {
                        this._profile.SelectedGroup = this._profile.ConfigGroups.FirstOrDefault();
                    }                    

                    // Subscribing only after the group is set stops the fallback selection from
                    // overwriting lastEditorTab. A later profile that does have the remembered
                    // group still opens on it.
                    this._profile.PropertyChanged += Profile_PropertyChanged;
                }
            }
        }

        private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedGroup")
            {
                this.lastEditorTab = EditorViewModel.GetConfigGroupPath(this.Profile.ConfigGroups, this.Profile.SelectedGroup);
            }
        }

        public ConfigListItem SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
            set
            {
                this._selectedItem = value;
                RaisePropertyChanged("SelectedItem");

                if (value != null)
                {
                        // Each selection builds a new profile from the item's config. A null
                        // selection sets Profile to null, which also detaches the handler.
                        this.Profile = this._configProfileManager.CreateProfileFromConfig(value.Config);
                }
                else
                {
                    this.Profile = null;
                }

            }
        }
    }
}
