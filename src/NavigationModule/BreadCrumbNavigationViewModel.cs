/*
 * Builds the breadcrumb trail and headline for whatever view is active in the region named
 * MainRegion. The constructor subscribes to that region's active-view changes and to culture
 * changes, and both lead to the same rebuild. The rebuild reads the headline from the active
 * view's IMainRegionViewModel and asks the navigation manager for the chain of views leading to
 * that view. Path items are recreated on every rebuild, and the back and forward commands are
 * passed straight through from the navigation manager.
 */
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.I18n;
using CommonUIInterface.Navigation;
using CommonUIInterface.Regions;
using CommonUIInterfaces.Regions;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace NavigationModule
{
    public class BreadCrumbNavigationViewModel : BindableBase
    {
        /// <summary>
        /// Resolved on first use, so the navigation manager need not be available yet when this
        /// view model is constructed.
        /// </summary>
        private readonly Lazy<INavigationManager> _navigationManager;
        private readonly Prism.Regions.IRegion _main;
        private ObservableCollection<NavigationPathItem> _navigationPath;
        private string _headline;

        protected INavigationManager NavigationManager => _navigationManager.Value;

        public BreadCrumbNavigationViewModel()
        {
            _navigationManager = new Lazy<INavigationManager>(() => ServiceLocator.Current.GetInstance<INavigationManager>());
            _navigationPath = new ObservableCollection<NavigationPathItem>();
            _main = ServiceLocator.Current.GetInstance<Prism.Regions.IRegionManager>().Regions["MainRegion"];
            _main.ActiveViews.CollectionChanged += ActiveViews_CollectionChanged;
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
        }


        /// <summary>
        /// Reruns the rebuild with null arguments, which the handler never reads, so headlines are
        /// read again in the new culture.
        /// </summary>
        private void OnCurrentCultureChanged(string culture)
        {
            ActiveViews_CollectionChanged(null, null);
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If the active view is not a FrameworkElement whose DataContext is an
            // IMainRegionViewModel, Headline keeps its previous value.
            if (_main.ActiveViews.FirstOrDefault() is FrameworkElement fe)
            {
                if (fe.DataContext is IMainRegionViewModel viewModel)
                {
                    Headline = viewModel.Headline1?.ToString() ?? "";
                }
            }
            // The collection is emptied in place rather than replaced, so bindings keep pointing
            // at the same instance.
            NavigationPath.Clear();
            var path = NavigationManager.GetPathToViewAsViews(_main.ActiveViews.FirstOrDefault());
            if (path != null)
            {
                // The first path element is the view of TopLevelElement, which the breadcrumb
                // leaves out; a null path, returned when the view is not found, leaves the trail
                // empty.
                foreach (var x in path.Skip(1))
                {
                    var newItem = new NavigationPathItem(x);
                    NavigationPath.Add(newItem);
                }
            }
        }

        public ObservableCollection<NavigationPathItem> NavigationPath
        {
            get
            {
                return _navigationPath;
            }
            private set
            {
                _navigationPath = value;
                RaisePropertyChanged("NavigationPath");
            }
        }

        public ICommand GoBackCmd => NavigationManager.GoBackCmd;
        public ICommand GoForwardCmd => NavigationManager.GoForwardCmd;

        public string Headline
        {
            get
            {
                return _headline;
            }
            set
            {
                _headline = value;
                RaisePropertyChanged("Headline");
            }
        }
    }
}
