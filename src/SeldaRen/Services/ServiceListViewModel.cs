/*
 * A system-level view model that gathers the services created for one system into an observable
 * list, shows them in a view and folds their states into one worst state. The constructor fills
 * the list from the exported service factories and listens to each service's State and ConfigState
 * changes; those changes re-raise the aggregate State, ConfigState and CurrentUser notifications.
 * UpdateData gives each service without a socket the parent's active connection, then forwards the
 * timestamp to all services in parallel. Navigating to one service goes through the navigation
 * manager and the main region, both fetched lazily from the service locator. The factory creates
 * this view model only for interface versions 1.0 to 1.5 with zero build and revision.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;

using DravaRia.AtgCommunication;

using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;

using CommonServiceLocator;

using CommonUIInterface.Ribbon;

using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;

using GenericUIModule;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SeldaRen.Services
{
    public partial class ServiceListViewModel : BindableBase, IMainRegionViewModel, IWendySystemExtension, IAdditionalRibbonItems, ILoggedInUser
    {
        #region constructor

        /// <summary>
        /// The i18n manager is resolved only when I18nMgr is first read, which happens at the end
        /// of the constructor.
        /// </summary>
        private readonly Lazy<Ii18nManager> _i18nMgr;

        /// <summary>
        /// Null when the parent passed in is not a WendySystemDevice; UpdateData and CurrentUser
        /// both read through it.
        /// </summary>
        private readonly WendySystemDevice _parent;

        /// <summary>
        /// Lists the services that the exported factories create for the system, in their Sorting
        /// order; a factory that does not support the system creates none.
        /// </summary>
        public ServiceListViewModel(IWendySystem parent)
        {
            _i18nMgr = new Lazy<Ii18nManager>(ServiceLocator.Current.GetInstance<Ii18nManager>);
            _parent = parent as WendySystemDevice;
            _services = new ObservableCollection<IWendyService>();

            // OrderBy is a stable sort, so factories with equal Sorting keep the order in which
            // the locator returned them.
            foreach (var factory in ServiceLocator.Current.GetAllInstances<IWendyServiceFactory>().OrderBy(x => x.Sorting))
            {
                var service = factory.CreateService(parent);
                if (service != null)
                {
                    _services.Add(service);
                    if (service is INotifyPropertyChanged notifying)
                    {
                        // PropertyChangedEventManager holds these handlers weakly, so the services
                        // do not keep this view model alive. The property-name filter lets only
                        // State and ConfigState changes through.
                        PropertyChangedEventManager.AddHandler(notifying, Service_StatePropertyChanged, nameof(IWendyService.State));
                        PropertyChangedEventManager.AddHandler(notifying, Service_ConfigStatePropertyChanged, nameof(IWendyService.ConfigState));
                    }
                }
            }

            // The lambda names DisplayName as the property tied to this dictionary entry. Its
            // setter also raises Headline1.
            I18nMgr.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", "lblSystemService", x => x.DisplayName);
        }

        #endregion constructor

        #region i18n

        protected Ii18nManager I18nMgr
        {
            get
            {
                return _i18nMgr.Value;
            }
        }

        #endregion i18n

        #region Status

        /// <summary>
        /// CurrentUser is re-raised with State, so user-dependent bindings are re-read whenever any
        /// service changes state.
        /// </summary>
        private void Service_StatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(State));
            RaisePropertyChanged(nameof(CurrentUser));
        }

        private void Service_ConfigStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(ConfigState));
        }

        #endregion Status

        #region IWendySystemExtension

        #region IWendyServicesExtension

        private string _displayName;

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
                // Headline1 only returns DisplayName, so it has to be announced here as well.
                RaisePropertyChanged(nameof(Headline1));
            }
        }

        public object Headline1
        {
            get
            {
                return DisplayName;
            }
        }
        public bool IsMarked
        {
            get
            {
                return false;
            }
        }

        private bool _isExpanded;

        [XmlIgnore]
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }
        #endregion IWendyServicesExtension

        public void GetsActiveView(bool active)
        {
        }

        /// <summary>
        /// Parallel.ForEach blocks until every service has finished, and it runs their UpdateData
        /// calls concurrently on worker threads. An exception from any service comes out as an
        /// AggregateException. A service whose AtgSocket is still null is offered the parent's
        /// active connection again on each call.
        /// </summary>
        public void UpdateData(DateTime timestamp)
        {
            Parallel.ForEach(this.Services, service =>
            {
                if (service.AtgSocket == null)
                {
                    service.AtgSocket = this._parent.GetActiveConnection();
                }
                service.UpdateData(timestamp);
            });
        }
        private ServiceListView _view;

        public FrameworkElement View
        {
            get
            {
                // The view is built once, with this view model as its DataContext; later reads
                // return the same instance.
                if (this._view == null)
                {
                    this._view = new ServiceListView { DataContext = this };
                }
                return this._view;
            }
        }

        private readonly ObservableCollection<IWendyService> _services;

        public ObservableCollection<IWendyService> Services
        {
            get
            {
                return this._services;
            }
        }

        private IWendyService _selectedServices;

        public IWendyService SelectedServices
        {
            get
            {
                return this._selectedServices;
            }
            set
            {
                this._selectedServices = value;
                this.RaisePropertyChanged(nameof(SelectedServices));
            }
        }

        private DelegateCommand<IWendyService> _gotoCmd;

        public ICommand GotoCmd
        {
            get
            {
                // The command is created on first access and cached.
                if (this._gotoCmd == null)
                {
                    this._gotoCmd = new DelegateCommand<IWendyService>(this.Goto);
                }
                return this._gotoCmd;
            }
        }

        /// <summary>
        /// Any exception from GetView or ShowView is swallowed, so a failed navigation leaves the
        /// main region as it was and reports nothing.
        /// </summary>
        private void Goto(IWendyService fn)
        {
            try
            {
                this.MainRegion.ShowView(this.NavigationManager.GetView(fn));
            }
            catch
            {

            }
        }
        private CommonUIInterface.Navigation.INavigationManager _navigationManager;

        [XmlIgnore]
        public CommonUIInterface.Navigation.INavigationManager NavigationManager
        {
            get
            {
                if (this._navigationManager == null)
                {
                    this._navigationManager = ServiceLocator.Current.GetInstance<CommonUIInterface.Navigation.INavigationManager>();
                }
                return this._navigationManager;
            }
        }

        private IRegion _mainRegion;

        [XmlIgnore]
        public IRegion MainRegion
        {
            get
            {
                if (this._mainRegion == null)
                {
                    // The region is looked up by the name "MainRegion" and cached after the first
                    // successful lookup.
                    this._mainRegion = ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MainRegion"];
                }
                return this._mainRegion;
            }
        }
        private IAtgSocket _atgSocket;

        [XmlIgnore]
        public IAtgSocket AtgSocket
        {
            get
            {
                return this._atgSocket;
            }
            set
            {
                this._atgSocket = value;
            }
        }

        [XmlIgnore]
        public StateEnum State
        {
            get
            {
                try
                {
                    // The worst state of all services is shown for the system. If the aggregation
                    // throws, the catch falls through to NA.
                    return UiStateAggregator.GetWorstState(Services.Select(x => x.State));
                }
                catch
                {

                }
                return StateEnum.NA;
            }
        }
        public bool CanCreateVirtualClone(IWendySystem parent)
        {
            return true;
        }

        /// <summary>
        /// Builds a fresh view model for the new parent, so the factories decide again which
        /// services exist. Then, for every pair of configurable services (original, new), the
        /// original's running config is copied to the new service when the new one accepts it.
        /// Example: if two originals are both accepted by the same new service, that service ends
        /// up with the config of whichever original comes later in Services. The cost is originals
        /// times new services.
        /// </summary>
        public IWendySystemExtension CreateVirtualClone(IWendySystem parent)
        {
            ServiceListViewModel sysVmodel = new ServiceListViewModel(parent);
            foreach (var orgService in Services.OfType<IConfigurableDevice>())
            {
                foreach (var newService in sysVmodel.Services.OfType<IConfigurableDevice>())
                {
                    if (newService.AcceptsConfig(orgService.RunningConfigGen))
                    {
                        newService.RunningConfigGen = orgService.RunningConfigGen;
                    }
                }
            }

            return sysVmodel;
        }

        public ConfigStateEnum ConfigState
        {
            get
            {
                try
                {
                    // Same aggregation as State, but over ConfigState, with NotAvailable as the
                    // fallback when it throws.
                    return GenericUIModule.UiStateAggregator.GetWorstState(Services.Select(x => x.ConfigState));
                }
                catch
                {

                }
                return ConfigStateEnum.NotAvailable;
            }
        }
        /// <summary>
        /// Starts empty and nothing here adds to it, so this view model contributes no ribbon
        /// items.
        /// </summary>
        private List<RibbonItem> _additionalRibbonItems = new List<RibbonItem>();

        [XmlIgnore]
        public IEnumerable<RibbonItem> AdditionalRibbonItems
        {
            get
            {
                return this._additionalRibbonItems;
            }
        }
        #endregion IWendySystemExtension

        #region ILoggedInUser
        public IUserInfo CurrentUser
        {
            get
            {
                // Reads the user straight from the parent device, so it needs _parent to be
                // non-null.
                return _parent.CurrentUser;
            }
        }

        public virtual void OnCurrentUserRightsChanged()
        {
        }

        #endregion ILoggedInUser
    }

    [Export(typeof(IWendySystemExtensionFactory))]
    public class ServiceListViewModelFactory : IWendySystemExtensionFactory
    {
        public int UiOrder
        {
            get
            {
                return 10;
            }
        }
        public IWendySystemExtension CreateService(IWendySystem parent)
        {
            if (parent?.InterfaceVersion != null && parent.InterfaceVersion.Major == 1 && parent.InterfaceVersion.Minor <= 5 && parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0)
            {
                return new ServiceListViewModel(parent);
            }
            return null;
        }
    }
}
