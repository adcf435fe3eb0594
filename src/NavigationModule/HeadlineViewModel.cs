/*
 * Keeps a headline string in step with the view model behind the first active view of MainRegion.
 * On each active-view change it tells added and removed view models whether they are active, then
 * makes the first active one current. The current model's Headline1 is watched through a weak
 * property-changed handler, so Headline follows it until another model takes over. If the region
 * cannot be resolved, the constructor gives up silently and the headline is never set.
 */
using CommonServiceLocator;
using CommonUIInterfaces.Regions;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace NavigationModule
{
    public class HeadlineViewModel : BindableBase
    {
        private readonly IRegion _main;
        private string _headline;
        private IMainRegionViewModel _currentMainRegionViewModel;

        public HeadlineViewModel()
        {
            // Any failure while resolving the region is swallowed; the handler is then never
            // attached and Headline stays null.
            try
            {
                _main = ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MainRegion"];
                _main.ActiveViews.CollectionChanged += ActiveViews_CollectionChanged;
            }
            catch
            {
            }
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only items that are FrameworkElements with an IMainRegionViewModel DataContext are
            // notified; all other items are passed over.
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.OfType<FrameworkElement>())
                {
                    if (item.DataContext is IMainRegionViewModel vm)
                    {
                        vm.GetsActiveView(true);
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems.OfType<FrameworkElement>())
                {
                    if (item.DataContext is IMainRegionViewModel vm)
                    {
                        vm.GetsActiveView(false);
                    }
                }
            }
            // When no active view qualifies, the current model is left as it was, so the last
            // headline stays shown.
            if (_main.ActiveViews.FirstOrDefault() is FrameworkElement fe
                && fe.DataContext != null && fe.DataContext is IMainRegionViewModel activeViewModel)
            {
                CurrentMainRegionViewModel = activeViewModel;
            }
        }

        public IMainRegionViewModel CurrentMainRegionViewModel
        {
            get
            {
                return _currentMainRegionViewModel;
            }
            set
            {
                // The handler is detached from the old model before the switch and attached to the
                // new one after it, so only the current model's Headline1 changes reach this view
                // model; the weak event manager keeps the model from holding this view model
                // alive.
                if (_currentMainRegionViewModel != null && _currentMainRegionViewModel is INotifyPropertyChanged oldNotifier)
                {
                    PropertyChangedEventManager.RemoveHandler(oldNotifier, HeadlineViewModel_PropertyChanged, "Headline1");
                }
                _currentMainRegionViewModel = value;
                // Refreshes the headline at once for the new model, or clears it to an empty
                // string when the value is null.
                HeadlineViewModel_PropertyChanged(null, null);
                if (_currentMainRegionViewModel != null && _currentMainRegionViewModel is INotifyPropertyChanged newNotifier)
                {
                    PropertyChangedEventManager.AddHandler(newNotifier, HeadlineViewModel_PropertyChanged, "Headline1");
                }
            }
        }

        private void HeadlineViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (CurrentMainRegionViewModel != null && CurrentMainRegionViewModel.Headline1 != null)
            {
                Headline = CurrentMainRegionViewModel.Headline1.ToString();
            }
            else
            {
                Headline = "";
            }
        }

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
