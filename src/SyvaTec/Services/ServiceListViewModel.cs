using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Navigation;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;
using GenericUIModule;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using ServiceListView = SeldaRen.Services.ServiceListView;

namespace SyvaTec.Services
{
    // ReSharper disable once InheritdocConsiderUsage
    /// <summary>
    /// Groups the <see cref="IWendyService"/> instances
    /// </summary>
    public class ServiceListViewModel : BindableBase, IMainRegionViewModel, INavigationNode, IWendySystemExtension, IAdditionalRibbonItems, ILoggedInUser, ICleanUp
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///Basic constructor
        /// </summary>
        public ServiceListViewModel(IWendySystem parent) : base()
        {
            // Lazy so the service locator is only asked for the i18n manager when it is first
            // used.
            _i18nMgr = new Lazy<Ii18nManager>(CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>);

            // The cast yields null for any other system type; this view model is made for a
            // TelterenSystemDevice.
            _parent = parent as TelterenSystemDevice;
            _additionalRibbonItems = new List<RibbonItem>();

            // Services are created in ascending Sorting order, which fixes their order in the
            // list; a factory that does not support the system creates none.
            var serviceTypes = (from type in CommonServiceLocator.ServiceLocator.Current.GetAllInstances<IWendyServiceFactory>()
                orderby
                    type.Sorting
                select type).ToList();

            foreach (var type in serviceTypes)
            {
                var service = type.CreateService(parent);
                if (service != null)
                {
                    // Services is bound to the view, so the add is marshalled onto the GUI
                    // thread synchronously before the event handlers are attached.
                    UiTaskHandler.DoInGUISync(delegate { Services.Add(service); });
                    PropertyChangedEventManager.AddHandler(service, Service_StatePropertyChanged, "State");
                    PropertyChangedEventManager.AddHandler(service, Service_ConfigStatePropertyChanged, "ConfigState");

                    foreach (var addItem in service.AdditionalRibbonItems)
                    {
                        _additionalRibbonItems.Add(addItem);
                    }
                }
            }

            I18nMgr.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", "lblSystemService", x => x.DisplayName);
        }
        /// <summary>
        /// A state change of any service can change the combined State and the current user shown.
        /// </summary>
        private void Service_StatePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("State");
            RaisePropertyChanged("CurrentUser");
        }

        private void Service_ConfigStatePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ConfigState");
        }

        /// <summary>
        /// Plain textual display name of this view, which will be used in a menu or tree structure
        /// </summary>
        // ReSharper disable once InheritdocConsiderUsage
        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
                // Headline1 mirrors DisplayName, so its binding must be refreshed too.
                RaisePropertyChanged("Headline1");
            }
        }

        private readonly Lazy<Ii18nManager> _i18nMgr;
        protected Ii18nManager I18nMgr => _i18nMgr.Value;

        private readonly TelterenSystemDevice _parent;
        private string _displayName;

        /// <summary>
        /// Textual headline of this view, which will be displayed at the top of the main content panel
        /// </summary>
        public object Headline1
        {
            get { return DisplayName; }
        }

        /// <summary>
        /// Indicated if the tree node is to be marked (directed to the end-user)
        /// </summary>
        public bool IsMarked => false;

        // ReSharper disable once InheritdocConsiderUsage
        [System.Xml.Serialization.XmlIgnore]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        private bool _isExpanded;

        ///<inheritdoc/>
        // ReSharper disable once InheritdocConsiderUsage
        public void GetsActiveView(bool active)
        {
            //do nothing.
        }

        /// <summary>
        /// Lets every service obtain new data, assigning the active connection where a service has none
        /// </summary>
        public void UpdateData(DateTime timestamp)
        {
            // Services update in parallel, so each UpdateData must be callable alongside the
            // others.
            Parallel.ForEach(Services, service =>
            {
                // Only services without a socket get the active connection; an existing socket is
                // kept.
                if (service.AtgSocket == null)
                {
                    service.AtgSocket = _parent.GetActiveConnection();
                }

                service.UpdateData(timestamp);
            });
        }

        /// <summary>
        /// <see cref="FrameworkElement"/> which represents the current module and keeps track of it's local state
        /// </summary>
        // ReSharper disable once InheritdocConsiderUsage
        public FrameworkElement View
        {
            get
            {
                // The view is created once and reused, with this instance as its data context.
                _view ??= new ServiceListView { DataContext = this };
                return _view;
            }
        }

        private ServiceListView _view;

        public ObservableCollection<IWendyService> Services => _services;
        private readonly ObservableCollection<IWendyService> _services = new ObservableCollection<IWendyService>();

        public IWendyService SelectedServices
        {
            get => _selectedServices;
            set
            {
                _selectedServices = value;
                RaisePropertyChanged("SelectedServices");
            }
        }

        private IWendyService _selectedServices;

        public ICommand GotoCmd
        {
            get { return _gotoCmd ??= new DelegateCommand<IWendyService>(Goto); }
        }

        private DelegateCommand<IWendyService> _gotoCmd;

        private void Goto(IWendyService service)
        {
            try
            {
                // Navigation failures are logged and do not reach the command caller.
                MainRegion.ShowView(NavigationManager.GetView(service));
            }

            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public INavigationManager NavigationManager
        {
            get { return _navigationManager ??= CommonServiceLocator.ServiceLocator.Current.GetInstance<INavigationManager>(); }
        }

        private INavigationManager _navigationManager;

        [System.Xml.Serialization.XmlIgnore]
        public IRegion MainRegion
        {
            get
            {
                if (_mainRegion == null)
                {
                    _mainRegion = CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MainRegion"];
                }

                return _mainRegion;
            }
        }

        private IRegion _mainRegion;

        [System.Xml.Serialization.XmlIgnore]
        public IAtgSocket AtgSocket
        {
            get { return _atgSocket; }
            set { _atgSocket = value; }
        }

        private IAtgSocket _atgSocket;

        [System.Xml.Serialization.XmlIgnore]
        public StateEnum State
        {
            get
            {
                try
                {
                    // The combined state is the worst of all service states; if the collection
                    // changes while this is read, NA is reported instead.
                    return UiStateAggregator.GetWorstState(Services.Select(x => x.State));
                }
                catch
                {
                    //Ignore: not the right moment.
                }

                return StateEnum.NA;
            }
        }

        public bool CanCreateVirtualClone(IWendySystem parent) => true;

        public IWendySystemExtension CreateVirtualClone(IWendySystem parent)
        {


            // The clone builds its own services from the new parent, then takes over any running
            // config those services accept.
            var clone = new ServiceListViewModel(parent);


            
            foreach (var configurable in Services.OfType<IConfigurableDevice>())
            {
                foreach (var cloneItem in clone.Services.OfType<IConfigurableDevice>())
                {
                    if(cloneItem.AcceptsConfig(configurable.RunningConfigGen))
                    {
                        cloneItem.RunningConfigGen = configurable.RunningConfigGen;
                    }
                }
            }
            return clone;
        }

        public ConfigStateEnum ConfigState
        {
            get
            {
                try
                {
                    return UiStateAggregator.GetWorstState(Services.Select(x => x.ConfigState));
                }
                catch
                {
                    //Ignore: not the right moment.
                }

                // If the states cannot be read, Configured is reported.
                return ConfigStateEnum.Configured;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IEnumerable<RibbonItem> AdditionalRibbonItems => _additionalRibbonItems;
        private List<RibbonItem> _additionalRibbonItems;

        public IUserInfo CurrentUser => _parent.CurrentUser;

        public virtual void OnCurrentUserRightsChanged()
        {
        }

        public void CleanUp()
        {
            // Only the view is removed from history; the service event subscriptions stay in
            // place.
            CommonServiceLocator.ServiceLocator.Current.GetInstance<INavigationManager>().RemoveFromHistory(_view);
        }
    }
}
