/*
 * Generic ribbon button that borrows its command from the view model of the main region's first
 * active view. Whenever the active views change, a data context of type TMainRegionFunction is
 * passed to getCommand and to OnDeviceChanged. Otherwise the button gets a command that can never
 * execute and, if HideIfInterfaceIsNotImplemented is set, collapses.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using Prism.Commands;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace DeviceFunctionsModule.Ribbons
{
    public class AbstractMainRegionFunctionRibbonBtn<TMainRegionFunction> : I18nRibbonItem
    {
        private readonly IMainRegionWrapper mainRegionWrapper;
        private readonly Func<TMainRegionFunction, System.Windows.Input.ICommand> getCommand;
        /// <summary>
        /// Read on each active-view change. The first evaluation runs in this constructor, so a
        /// value set in a derived constructor applies only from the next change.
        /// </summary>
        protected bool HideIfInterfaceIsNotImplemented = false;

        public AbstractMainRegionFunctionRibbonBtn(string stringId, Func<TMainRegionFunction, System.Windows.Input.ICommand> getCommand, string moduleId)
            : base(moduleId, stringId)
        {
            this.getCommand = getCommand;
            this.mainRegionWrapper = ServiceLocator.Current.GetInstance<IMainRegionWrapper>();
            this.mainRegionWrapper.ActiveViewsCollectionChanged += new NotifyCollectionChangedEventHandler(ActiveViews_CollectionChanged);
            // Evaluates the current active views once, since the event only reports later changes.
            ActiveViews_CollectionChanged(null, null);
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first active view is considered.
            var activeView = mainRegionWrapper.ActiveViews.FirstOrDefault() as FrameworkElement;

            if (activeView != null && activeView.DataContext != null && activeView.DataContext is TMainRegionFunction)
            {
                TMainRegionFunction device = (TMainRegionFunction)activeView.DataContext;
                Command = getCommand(device);
                Visibility = Visibility.Visible;

                OnDeviceChanged(device);
            }
            else
            {
                Command = new DelegateCommand(() => { }, () => false);
                if (HideIfInterfaceIsNotImplemented)
                {
                    Visibility = Visibility.Collapsed;
                }
            }
        }

        protected virtual void OnDeviceChanged(TMainRegionFunction func)
        {
        }
    }
}
