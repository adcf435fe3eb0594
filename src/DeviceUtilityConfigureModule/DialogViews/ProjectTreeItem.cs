using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.Navigation;
using Prism.Mvvm;

namespace DeviceUtilityConfigureModule.DialogViews
{
    /// <summary>
    /// One element of the current project in the "open from project" tree: its children as the
    /// navigation lists them, and the running config of a configurable device, with whether that
    /// config can be opened in the editor's device (directly or transferred).
    /// </summary>
    public class ProjectTreeItem : BindableBase
    {
        private readonly INavigationManager _navigationManager;
        private readonly OpenProfileViewModel _parent;
        private readonly IBusyIndicator _busyIndicator;
        private readonly IConfigProfileManager _configProfileManager;
        private IEnumerable<ProjectTreeItem> _children;
        private bool? _compatibleConfiguration;

        public ProjectTreeItem(object element, INavigationManager navigationManager, OpenProfileViewModel parent, IBusyIndicator busyIndicator, IConfigProfileManager configProfileManager)
        {
            Element = element;
            _navigationManager = navigationManager;
            _parent = parent;
            _busyIndicator = busyIndicator;
            _configProfileManager = configProfileManager;
        }

        public object Element { get; }

        public string Name
        {
            get { return (Element as IDevice)?.DisplayName ?? Element?.ToString(); }
        }

        public Brush Icon
        {
            get { return _navigationManager.GetIcon(Element); }
        }

        /// <summary>
        /// Built on first read, so only the opened part of the project is walked.
        /// </summary>
        public IEnumerable<ProjectTreeItem> Children
        {
            get
            {
                return _children ?? (_children = _navigationManager.GetChilds(Element, false)
                                                     .Select(x => new ProjectTreeItem(x, _navigationManager, _parent, _busyIndicator, _configProfileManager))
                                                     .ToList());
            }
        }

        /// <summary>
        /// The running config of the element when it is a configurable device, otherwise null.
        /// </summary>
        public IDeviceConfig Config
        {
            get { return (Element as IConfigurableDevice)?.RunningConfigGen; }
        }

        /// <summary>
        /// Null until UpdateCompatibleConfiguration has run.
        /// </summary>
        public bool? CompatibleConfiguration
        {
            get { return _compatibleConfiguration; }
            private set
            {
                _compatibleConfiguration = value;
                RaisePropertyChanged(nameof(CompatibleConfiguration));
            }
        }

        /// <summary>
        /// Checks the config against the editor's device as opening it does: taken as it is, or
        /// after a transfer to that device. Runs in a busy task, as it may build profiles.
        /// </summary>
        public void UpdateCompatibleConfiguration()
        {
            var device = _parent.Model?.DeviceContext;
            var config = Config;

            if (device == null || config == null)
            {
                CompatibleConfiguration = false;
                return;
            }

            CompatibleConfiguration = device.AcceptsConfig(config) || device.AcceptsConfig(_configProfileManager.Transfer(config.Clone(), device));
        }
    }
}
