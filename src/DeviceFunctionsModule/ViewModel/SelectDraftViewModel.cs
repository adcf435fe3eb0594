/*
 * Builds the list of configurations a user can pick for one device in the current project: named
 * drafts, the current running config and earlier running configs from history. The list is filled
 * once in the constructor, and AllDrafts hands out a copy sorted newest first by LastChangeDate.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.DateAndTime;
using DeviceUtilityConfigureModule.DeviceUtilityManager;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;


namespace DeviceFunctionsModule.ViewModel
{
    public class SelectDraftViewModel : BindableBase
    {
        private IDevice device;
        protected IProjectManager prjManager = ServiceLocator.Current.GetInstance<IProjectManager>();
        private ConfigListItem _selectedDraft;

        ObservableCollection<ConfigListItem> _allDrafts = new ObservableCollection<ConfigListItem>();

        public ObservableCollection<ConfigListItem> AllDrafts
        { 
            get
            {
                // Returns a new sorted collection on every get, so changes made to it are not
                // kept, and no change notification is raised for it.
                return new ObservableCollection<ConfigListItem>(_allDrafts.OrderByDescending((ConfigListItem i) => { return i.Config.LastChangeDate; }));
            }
        }
        

        public ConfigListItem SelectedDraft
        {
            get
            {
                return _selectedDraft;
            }
            set
            {
                _selectedDraft = value;
                this.RaisePropertyChanged("SelectedDraft");
            }
        }

        public SelectDraftViewModel(IDevice _device)
        {
            device = _device;
            UpdateList();
        }

        private void UpdateList ()
        {
            IProject currentProject = prjManager.CurrentProject;

            // Without a project the list is left untouched and nothing is selected.
            if (currentProject == null)
                return;

            _allDrafts.Clear();
            if (device != null)
            {
                IDeviceKey key = device.Key;

                foreach (string name in currentProject.GetConfigNames(key))
                {
                    IDeviceConfig draft = prjManager.CurrentProject.GetNamedConfig(key, name);
                    ConfigListItem item = new ConfigListItem(name, draft, ConfigTypeEnum.Draft);

                    _allDrafts.Add(item);
                }
                
                IDeviceConfig runningConfig = currentProject.GetRunningConfig(device.Key);

                if (runningConfig != null)
                {   
                    // add running config as draft
                    ConfigListItem runningConfigurationItem =
                        new ConfigListItem("RunningConfig-Current", runningConfig, ConfigTypeEnum.Running);
                    _allDrafts.Add(runningConfigurationItem);
                }


                foreach (IDeviceConfig config in currentProject.GetConfigHistory(device.Key))
                {
                    // add running configs
                    if (runningConfig == null || config.LastChangeDate != runningConfig.LastChangeDate && !config.IsUnconfigured)
                    {
                        // Historic entries are named from their change date, formatted as date and
                        // time.
                        _allDrafts.Add(new ConfigListItem("RunningConfig-" + DateAndTimeFormater.ToDisplayDateTime(config.LastChangeDate, DateTimeFormatEnum.DateAndTime), config, ConfigTypeEnum.HistoricRunning));
                    }
                }

                // Selects the first item in insertion order, which is the first named draft if
                // any, not necessarily the newest one shown first by AllDrafts.
                SelectedDraft = _allDrafts.FirstOrDefault();
            }
        }
    }
}
