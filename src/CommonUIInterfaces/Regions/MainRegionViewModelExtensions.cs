using System.Linq;
using System.Windows;
using CommonServiceLocator;
using CommonUIInterface.Regions;

namespace CommonUIInterfaces.Regions
{
    /// <summary>
    /// Whether a view model is what the main region shows.
    /// </summary>
    public static class MainRegionViewModelExtensions
    {
        /// <summary>
        /// True when an active view of the main region has the view model as its data context;
        /// false while the main region is not there.
        /// </summary>
        public static bool IsActiveView(this IMainRegionViewModel viewModel)
        {
            var activeViews = ServiceLocator.Current.GetInstance<IMainRegionWrapper>().ActiveViews;
            return activeViews != null && activeViews.Any(view => ShowsViewModel(view, viewModel));
        }

        private static bool ShowsViewModel(object view, IMainRegionViewModel viewModel)
        {
            return view is FrameworkElement element && element.DataContext == viewModel;
        }
    }
}
