/*
 * Base view model for a navigation entry that lists the devices of a device container. The
 * constructor gets its services from the service locator, listens weakly for CurrentProject
 * changes and creates the go-to and delete commands. Setting Model attaches a weak
 * collection-changed handler to the container and rebuilds a local Devices copy. Each device in
 * that copy gets a weak property-changed handler, which re-raises the State, ConfigState and
 * IsMarked notifications. Subclasses supply OnCurrentProjectChanged and CanDeleteItem; deleting
 * removes the selected device from Model and then removes the list view from navigation history.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface;
using CommonUIInterface.Collection;
using CommonUIInterface.Navigation;
using CommonUIInterface.Regions;
using CommonUIInterfaces.I18n;
using GenericUIModule;
using log4net;
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using CommonServiceLocator;
using System.Collections.Generic;
using CommonUIInterfaces.Regions;

namespace NavigationModule.AbstractDeviceList
{
    public abstract class AbstractDeviceListViewModel : BindableBase, IMainRegionViewModel, INavigationNode, INotifyPropertyChanged, ISelectedDevice, IDeleteItem, IDeviceFunctions, ICleanUp
    {
        /// <summary>
        /// Logger for the declaring type, written to when the State or ConfigState getters catch a
        /// NullReferenceException.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Private Fields

        private Ii18nManager _i18nManager;
        private IRegionManager _regionManager;
        private IMainRegionWrapper _mainRegionWrapper;
        private IEventAggregator _eventAggregator;
        private IProjectManager _projectManager;

        private object _headline1;
        private bool _isExpanded;
        private IDevice _selectedDevice;
        private DelegateCommand _deleteItemCmd;

        private IDeviceContainer _model;
        private DeviceListView _view;
        /// <summary>
        /// The bound list is this one readonly instance; UpdateDeviceList empties and refills it
        /// and never replaces it, so bindings to Devices stay attached.
        /// </summary>
        private readonly ObservableRangeCollection<IDevice> _devices = new ObservableRangeCollection<IDevice>();
        private DelegateCommand<IDevice> _gotoDeviceCmd;
        #endregion

        public AbstractDeviceListViewModel()
        {
            Init();
        }

        #region Init
        /// <summary>
        /// Services come first because later steps and the dependency properties read them. The
        /// delete command is built last, and the SelectedDevice setter needs it.
        /// </summary>
        private void Init()
        {
            InitDependencies();
            InitCommands();
            InitInterfaceImplementations();
        }
        #endregion

        #region Dependencies
        protected Ii18nManager I18nManager { get { return _i18nManager; } }

        protected IRegionManager RegionManager { get { return _regionManager; } }

        /// <summary>
        /// This is null when the wrapper or its Region is null, and GotoDevice then does nothing.
        /// </summary>
        protected IRegion MainRegion { get { return _mainRegionWrapper?.Region; } }

        protected IEventAggregator EventAggregator { get { return _eventAggregator; } }

        protected IProjectManager ProjectManager { get { return _projectManager; } }

        /// <summary>
        /// Reads through ProjectManager, so it works only after InitDependencies has run.
        /// </summary>
        protected IProject CurrentProject { get { return ProjectManager.CurrentProject; } }

        private void InitDependencies()
        {
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
            _mainRegionWrapper = ServiceLocator.Current.GetInstance<IMainRegionWrapper>();

            // The weak event manager keeps the project manager from holding this view model alive.
            // The name filter lets only CurrentProject changes reach the handler.
            PropertyChangedEventManager.AddHandler(ProjectManager, ProjectManager_PropertyChanged, "CurrentProject");
        }

        private void ProjectManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnCurrentProjectChanged();
        }

        protected abstract void OnCurrentProjectChanged();
        #endregion

        #region Interface Implemenations
        private void InitInterfaceImplementations()
        {
            InitIMainRegionViewModel();
            InitIDeleteItem();
        }

        private void InitIMainRegionViewModel()
        {
        }

        public object Headline1
        {
            get { return _headline1; }
            set
            {
                _headline1 = value;
                RaisePropertyChanged("Headline1");
            }
        }

        /// <summary>
        /// Clearing and restoring the selection raises SelectedDevice and SelectedObject twice,
        /// re-queries the delete command and calls Peak again on a non-null device, whatever the
        /// value of active.
        /// </summary>
        public void GetsActiveView(bool active)
        {
            var temp = SelectedDevice;
            SelectedDevice = null;
            SelectedDevice = temp;
        }
        #region INavigationNode

        public bool IsMarked
        {
            // Recomputed on every read: devices that do not implement INavigationNode are skipped,
            // and an empty list gives false.
            get { return Devices.OfType<INavigationNode>().Any((x) => x.IsMarked); }
        }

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
        #endregion

        #region ISelectedDevice
        public IDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                RaisePropertyChanged("SelectedDevice");
                RaisePropertyChanged("SelectedObject");
                // The delete command must exist before this setter runs. Init builds it in
                // InitInterfaceImplementations, so the selection must not be set before Init has
                // finished.
                _deleteItemCmd.RaiseCanExecuteChanged();

                if (_selectedDevice != null)
                {
                    // Peak runs on every non-null assignment, including when the same device is
                    // assigned again.
                    _selectedDevice.Peak();
                }
            }
        }

        public object SelectedObject { get { return _selectedDevice; } }
        #endregion

        #region IDeleteItem
        private void InitIDeleteItem()
        {
            _deleteItemCmd = new DelegateCommand(DeleteItem, CanDeleteItem);
        }

        public ICommand DeleteItemCmd { get { return _deleteItemCmd; } }

        /// <summary>
        /// Removing from Model can raise the container's CollectionChanged, which rebuilds Devices
        /// through the handler below. CleanUp then drops the list view from navigation history.
        /// </summary>
        protected virtual void DeleteItem()
        {
            Model.RemoveDevice(SelectedDevice);
            CleanUp();
        }

        protected abstract bool CanDeleteItem();
        #endregion

        public IDeviceContainer Model
        {
            get { return _model; }
            protected set
            {
                // The handler is removed from the old container before the swap, so changes there
                // no longer rebuild this list. Assigning null leaves Devices empty.
                if (_model != null)
                    CollectionChangedEventManager.RemoveHandler(_model.Devices, AbstractDeviceListViewModel_CollectionChanged);

                _model = value;

                if (_model != null)
                    CollectionChangedEventManager.AddHandler(_model.Devices, AbstractDeviceListViewModel_CollectionChanged);

                UpdateDeviceList(Model);
            }
        }

        /// <summary>
        /// Any action (add, remove, reset) rebuilds the whole copy rather than applying the change
        /// item by item.
        /// </summary>
        private void AbstractDeviceListViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateDeviceList(Model);
            RaisePropertyChanged("IsMarked");
        }

        private void OnDeviceListChanged(object sender, EventArgs e)
        {
            UpdateDeviceList(Model);
        }

        /// <summary>
        /// Handlers come off the old entries before the clear, so a device that has left the
        /// container stops raising notifications here. Example: the container drops from 3 devices
        /// to 2, so 3 handlers are removed, the list is refilled with 2 and 2 handlers are added.
        /// Null entries are copied but get no handler.
        /// </summary>
        private void UpdateDeviceList(IDeviceContainer scr)
        {
            foreach (var d in Devices)
            {
                if (d != null)
                    PropertyChangedEventManager.RemoveHandler(d, Devices_PropertyChanged, string.Empty);
            }

            try
            {
                Devices.Clear();
            }
            catch
            {
                throw;
            }

            if (scr != null)
            {
                Devices.AddRange(scr.Devices);
            }

            foreach (var d in Devices)
            {
                if (d != null)
                    PropertyChangedEventManager.AddHandler(d, Devices_PropertyChanged, string.Empty);
            }
        }

        /// <summary>
        /// A change to any property of any device re-raises all three aggregates, so bindings read
        /// them again.
        /// </summary>
        private void Devices_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("State");
            RaisePropertyChanged("ConfigState");
            RaisePropertyChanged("IsMarked");
        }

        public StateEnum State
        {
            get
            {
                try
                {
                    // Evaluated over the current Devices on each read. A null entry throws
                    // NullReferenceException in the selector, which is logged, and Undefined is
                    // returned.
                    return UiStateAggregator.GetWorstState(Devices.Select((x) => x.State));
                }
                catch (NullReferenceException ex)
                {
                    Log.Error(ex, ex);
                }

                return StateEnum.Undefined;
            }
        }

        public ConfigStateEnum ConfigState
        {
            get
            {
                try
                {
                    // Same scheme as State, but the fallback after a caught NullReferenceException
                    // is OK.
                    return UiStateAggregator.GetWorstState(Devices.Select((x) => x.ConfigState));
                }
                catch (NullReferenceException ex)
                {
                    Log.Error(ex, ex);
                }

                return ConfigStateEnum.OK;
            }
        }

        public ObservableRangeCollection<IDevice> Devices
        {
            get { return _devices; }
        }

        public FrameworkElement View
        {
            get
            {
                // The view is created on first access and cached. Until then _view is null, which
                // is what CleanUp passes on.
                if (_view == null)
                {
                    _view = new DeviceListView
                    {
                        DataContext = this
                    };
                }
                return _view;
            }
        }

        private void InitCommands()
        {
            // No can-execute predicate is given, so the command is always enabled; GotoDevice
            // ignores a null argument.
            GotoDeviceCmd = new DelegateCommand<IDevice>(GotoDevice);
        }

        public DelegateCommand<IDevice> GotoDeviceCmd
        {
            get { return _gotoDeviceCmd; }
            private set
            {
                _gotoDeviceCmd = value;
                RaisePropertyChanged("GotoDeviceCmd");
            }
        }

        public void GotoDevice(IDevice device)
        {
            if (device != null)
                MainRegion?.ShowView(device.View);
        }
        #endregion

        #region ICleanUp
        public void CleanUp()
        {
           // The navigation manager is resolved on each call rather than held in a field.
           ServiceLocator.Current.GetInstance<INavigationManager>().RemoveFromHistory(_view);
        }
        #endregion
    }
}
