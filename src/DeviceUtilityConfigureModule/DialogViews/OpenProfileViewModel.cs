/*
 * Provides ribbon menu content with two sources for opening a device configuration: a file on disk
 * and the current project tree. Each source passes a configuration to
 * OpenConfigInEditorHelper.TryOpen together with the parent's Model. On success it calls the
 * parent's CloseMenu, and on failure it shows a warning. Because both are read when a command
 * runs, Model and CloseMenu must be set first. The disk source records folders it reads
 * successfully in a recent-folders list kept by the settings manager. The project source keeps its
 * command disabled until a background busy task has worked out whether the selected item is
 * compatible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DeviceUtilityConfigureModule.Helper;
using log4net;
using Prism.Commands;
using Prism.Mvvm;

namespace DeviceUtilityConfigureModule.DialogViews
{
    public class OpenProfileViewModel : BindableBase, IRibbonApplicationMenuItemContent
    {
        private IEnumerable<AbstractOpenProfileSubViewModel> _availableSources;
        private AbstractOpenProfileSubViewModel _selectSource;

        public IEnumerable<AbstractOpenProfileSubViewModel> AvailableSources
        {
            get
            {
                // The sources are created on the first read, and the disk source is selected by
                // default; reading this property therefore also sets SelectSource and raises its
                // change notification.
                if (_availableSources == null)
                {
                    _availableSources = new List<AbstractOpenProfileSubViewModel>()
                    {
                        new FromDiskProfileSubViewModel(this),
                        new FromProjectProfileSubViewModel(this)
                    };
                    SelectSource = _availableSources.FirstOrDefault();
                }

                return _availableSources;
            }
        }

        public AbstractOpenProfileSubViewModel SelectSource
        {
            get { return _selectSource; }
            set
            {
                _selectSource = value;
                RaisePropertyChanged("SelectSource");
            }
        }

        public Action CloseMenu { get; set; }

        public EditorViewModel Model { get; internal set; }
    }

    public abstract class AbstractOpenProfileSubViewModel : BindableBase
    {
        private GlobalResourceDictionary grd;
        private string _name;

        public abstract Brush Icon { get; }

        protected GlobalResourceDictionary Grd
        {
            // The resource dictionary is created the first time it is used and then reused by this
            // instance.
            get { return grd ?? (grd = new GlobalResourceDictionary()); }
        }

        public string Name
        {
            get { return _name; }
            protected set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
    }

    public class LastOpenConfigs
    {
        /// <summary>
        /// XML serialization writes each list entry as a RecentConfigFolder element; the list is
        /// stored under the "LastOpenConfigs" settings key.
        /// </summary>
        [System.Xml.Serialization.XmlElement("RecentConfigFolder")]
        public List<string> RecentConfigFolder { get; set; } = new List<string>();

        /// <summary>
        /// Moves a folder to the front without duplicating it and keeps at most five entries. With
        /// A,B,C,D,E, Add(C) gives C,A,B,D,E, and Add(F) gives F,A,B,C,D because E is dropped from
        /// the end. Matching uses case-sensitive string equality.
        /// </summary>
        public void Add(string folder)
        {
            if (RecentConfigFolder.Contains(folder))
                RecentConfigFolder.Remove(folder);
            RecentConfigFolder.Insert(0, folder);

            while (RecentConfigFolder.Count > 5)
                RecentConfigFolder.RemoveAt(RecentConfigFolder.Count - 1);
        }
    }


    public class FromDiskProfileSubViewModel : AbstractOpenProfileSubViewModel
    {
        private readonly OpenProfileViewModel _parent;
        private readonly IProjectManager _projectManager;
        private readonly ISettingsManager _settingsManager;
        private readonly IMsgProvider _msgProvider;
        private readonly ResourceDictionary _i18nResources;
        private readonly LastOpenConfigs _settings;
        private DelegateCommand<string> _openCmd;

        public FromDiskProfileSubViewModel(OpenProfileViewModel parent)
        {
            _parent = parent;
            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
            _settingsManager = ServiceLocator.Current.GetInstance<ISettingsManager>();
            _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();

            var i18N = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Keeps Name in step with the current language using the "lblComputer" entry.
            i18N.RegisterPropertyUpdate<FromDiskProfileSubViewModel>(this, "DeviceUtilityConfigureModule", "lblComputer", x => x.Name);

            _i18nResources = new I18NResourceDictionary() { ModuleId = "DeviceUtilityConfigureModule" };

            _settings = _settingsManager.GetSettings<LastOpenConfigs>("LastOpenConfigs");
        }

        public override Brush Icon
        {
            get { return Grd["brush_computer"] as Brush; }
        }

        public IEnumerable<string> RecentFolders
        {
            // Yields null when the settings manager returned no settings object.
            get { return _settings?.RecentConfigFolder; }
        }


        public DelegateCommand<string> OpenCmd
        {
            get
            {
                return _openCmd ?? (_openCmd = new DelegateCommand<string>(Open, CanOpen));
            }
        }

        /// <summary>
        /// The folder is passed by ref, so the read call can change it, and the changed value is
        /// the one stored in the recent list. An exception shows a warning and leaves result false;
        /// a false result without an exception does nothing.
        /// </summary>
        private void Open(string folder)
        {
            var sFolder = folder;
            IDeviceConfig config = null;
            var result = false;
            try
            {
                result = _projectManager.ReadConfigFromFile(out config, ref sFolder);
            }
            catch
            {
                _msgProvider.ShowModalMsg(_i18nResources["lblError"] as string, _i18nResources["msgUnableToLoadUnsuitableConfigFile"], ButtonSetEnum.Ok, ErrorLevelEnum.Warning);
            }

            if (result)
            {
                // The folder is remembered and saved before the editor attempt, so it stays in the
                // list even if TryOpen rejects the configuration.
                _settings.Add(sFolder);
                _settingsManager.SaveSettings("LastOpenConfigs", _settings);
                if (OpenConfigInEditorHelper.TryOpen(_parent.Model, config))
                {
                    _parent.CloseMenu();
                    return;
                }
                _msgProvider.ShowModalMsg(_i18nResources["lblError"] as string, _i18nResources["msgUnableToLoadUnsuitableConfigFile"], ButtonSetEnum.Ok, ErrorLevelEnum.Warning);
            }
        }

        private static bool CanOpen(string folder)
        {
            // The command is always enabled for the disk source.
            return true;
        }
    }

    public class FromProjectProfileSubViewModel : AbstractOpenProfileSubViewModel
    {
        private readonly OpenProfileViewModel _parent;
        private readonly IBusyIndicator _busyIndicator;
        private readonly IMsgProvider _msgProvider;
        private readonly ResourceDictionary _i18nResources;
        private ProjectTreeItem _selectSource;
        private DelegateCommand<string> _openCmd;

        public FromProjectProfileSubViewModel(OpenProfileViewModel parent)
        {
            _parent = parent;
            var navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();
            var configProfileManager = ServiceLocator.Current.GetInstance<IConfigProfileManager>();
            _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();

            var i18N = ServiceLocator.Current.GetInstance<Ii18nManager>();
            i18N.RegisterPropertyUpdate<FromProjectProfileSubViewModel>(this, "DeviceUtilityConfigureModule", "lblCurrentProject", x => x.Name);

            // The tree starts at the navigation manager's top-level element; each item receives
            // the parent, busy indicator and profile manager it needs.
            Root = new ProjectTreeItem(navigationManager.TopLevelElement, navigationManager, parent, _busyIndicator, configProfileManager);

            _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            _i18nResources = new I18NResourceDictionary() { ModuleId = "DeviceUtilityConfigureModule" };
        }

        public override Brush Icon
        {
            get { return Grd["brush_tree"] as Brush; }
        }

        public ProjectTreeItem Root { get; }

        public ProjectTreeItem SelectSource
        {
            get { return _selectSource; }
            set
            {
                _selectSource = value;
                // Changing the selection re-queries CanOpen, which may queue a compatibility check
                // for the new item.
                OpenCmd.RaiseCanExecuteChanged();
            }
        }




        public DelegateCommand<string> OpenCmd
        {
            get
            {
                return _openCmd ?? (_openCmd = new DelegateCommand<string>(Open, CanOpen));
            }
        }

        /// <summary>
        /// The folder argument is ignored. The selected tree item's Config is used, and with no
        /// selection a null configuration is passed to TryOpen.
        /// </summary>
        private void Open(string folder)
        {
            var config = SelectSource?.Config;
            if (OpenConfigInEditorHelper.TryOpen(_parent.Model, config))
            {
                _parent.CloseMenu();
                return;
            }
            _msgProvider.ShowModalMsg(_i18nResources["lblError"] as string, _i18nResources["msgUnableToLoadUnsuitableConfigFile"], ButtonSetEnum.Ok, ErrorLevelEnum.Warning);
        }

        private bool CanOpen(string folder)
        {
            if (SelectSource == null)
                return false;
            // A null value means compatibility has not been computed yet. A background task
            // computes it, and on success its callback re-queries CanOpen. Until then, the command stays
            // disabled.
            if (SelectSource.CompatibleConfiguration == null)
            {
                // Every call made while the value is still null queues another task.
                _busyIndicator.QueueBusyTask(UpdateCompatibleConfigTask, UpdateCompatibleConfigCallback, _i18nResources["lblSetTime"]);
                return false;
            }
            return SelectSource.CompatibleConfiguration.Value;
        }

        private object UpdateCompatibleConfigTask(ITaskInfo info)
        {
            // This runs in the busy task and updates whichever item is selected when it runs; the
            // returned null is not used by the callback.
            SelectSource?.UpdateCompatibleConfiguration();
            return null;
        }

        private void UpdateCompatibleConfigCallback(Exception exception, object o)
        {
            // After a failure the value may still be null, and the command stays disabled until
            // CanOpen is queried again.
            if (exception != null)
            {
                _msgProvider.ShowModalMsg(_i18nResources["lblError"] as string, _i18nResources["msgUnableToLoadUnsuitableConfigFile"], ButtonSetEnum.Ok, ErrorLevelEnum.Warning);
                return;
            }
            // Makes the command call CanOpen again, which now reads the computed value.
            OpenCmd.RaiseCanExecuteChanged();
        }
    }
}
