/*
 * Drives a radio ribbon item from the data context of the main region's first active view, re-read
 * on each change of the active views. When that DataContext is a TMainRegionFunction it becomes
 * CurrentDev, and the item is shown, enabled and passed to OnDeviceChanged. Otherwise CurrentDev
 * is reset to default and the item is disabled and unchecked. The CurrentDev setter moves a weak
 * PropertyChanged subscription to the new object, so subclasses hear its changes through
 * CurrentDevPropChg.
 */
using System.Linq;
using System.Windows;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using System.ComponentModel;
using System.Collections.Specialized;
using CommonUIInterface.Regions;
using CommonUIInterface.GlobalResources;

namespace DeviceFunctionsModule.Ribbons
{
    public abstract class AbstractMainRegionFunctionRadioRibbonBtn<TMainRegionFunction> : I18nRibbonRadioItem
    {
        readonly IMainRegionWrapper mainRegionWrapper;
        protected bool HideIfInterfaceIsNotImplemented = false;
        protected readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private TMainRegionFunction _currentDev;
        protected TMainRegionFunction CurrentDev
        {
            get { return _currentDev; }
            private set
            {
                // The handler is removed from the old object before the field is replaced, so a
                // stale object keeps no subscription and reassigning the same object does not
                // register it twice.
                if (_currentDev != null && _currentDev is INotifyPropertyChanged)
                {
                    // An empty property name subscribes to changes of every property rather than
                    // one named property.
                    PropertyChangedEventManager.RemoveHandler((INotifyPropertyChanged)_currentDev, CurrentDevPropChg, string.Empty);
                }
                _currentDev = value;
                if (_currentDev != null && _currentDev is INotifyPropertyChanged)
                {
                    PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_currentDev, CurrentDevPropChg, string.Empty);
                }
            }
        }
        private void CurrentDevPropChg(object sender, PropertyChangedEventArgs e)
        {
            CurrentDevPropChg(e);
        }
        protected virtual void CurrentDevPropChg(PropertyChangedEventArgs e)
        {
            
        }

        protected AbstractMainRegionFunctionRadioRibbonBtn(string stringId, string moduleId) : base(moduleId, stringId)
        {
            mainRegionWrapper = ServiceLocator.Current.GetInstance<IMainRegionWrapper>();
            mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
            ActiveViews_CollectionChanged(null, null);
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // With a null or empty active-view collection, view is null and the else branch clears
            // the state.
            FrameworkElement view = (mainRegionWrapper.ActiveViews?.FirstOrDefault()) as FrameworkElement;

            if (view != null && view.DataContext != null && view.DataContext is TMainRegionFunction)
            {
                CurrentDev = (TMainRegionFunction)view.DataContext;
                Visibility = System.Windows.Visibility.Visible;
                IsEnabled = true;

                OnDeviceChanged(CurrentDev);
            }
            else
            {
                CurrentDev = default(TMainRegionFunction);
                IsEnabled = false;
                // Unchecking keeps the radio item from staying selected for a view that does not
                // support it.
                IsChecked = false;

                if (HideIfInterfaceIsNotImplemented)
                {
                    Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        protected virtual void OnDeviceChanged(TMainRegionFunction func)
        {
            
        }
    }
}
