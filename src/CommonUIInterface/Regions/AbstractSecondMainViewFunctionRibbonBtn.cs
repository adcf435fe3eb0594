using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using Prism.Commands;
using Prism.Regions;

namespace CommonUIInterface.Regions
{
    /// <summary>
    /// RibbonItem welches ein Command in einem ViewModel, welches das ISecondMainRegionsCurrent implemented, aufruft
    /// <seealso cref="ISecondMainRegionWrapper"/>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AbstractSecondMainViewFunctionRibbonBtn<T> : I18nRibbonItem
    {
        private readonly ISecondMainRegionWrapper secondMainRegionWrapper;
        private readonly Func<T, ICommand> getCommand;

        /// <summary>
        /// Subclass constructors run after the first evaluation in the base constructor, so setting
        /// this there takes effect from the next active-view change.
        /// </summary>
        protected bool HideIfInterfaceIsNotImplemented = false;

        public AbstractSecondMainViewFunctionRibbonBtn(string stringId, Func<T, ICommand> getCommand, string moduleId)
            : base(moduleId, stringId)
        {
            this.getCommand = getCommand;

            secondMainRegionWrapper = ServiceLocator.Current.GetInstance<ISecondMainRegionWrapper>();
            secondMainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
            // Evaluated once right away so Command is set before the button is first shown.
            ActiveViews_CollectionChanged(null, null);
        }

        /// <summary>
        /// Wird die ActiveView in der MainView gesezt wird, wird versucht via <see cref="ISecondMainRegionsCurrent"/> das entsprechende ViewModel zu finden und dessen Command dem
        /// Command der hier implementierten Ribbon-Btn zuzuordnen
        /// </summary>
        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first active view counts, and its DataContext must be a T.
            var settingsView = secondMainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement;    
            if (settingsView != null && settingsView.DataContext != null && settingsView.DataContext is T)
            {
                CurrentContext = (T)settingsView.DataContext;
                Command = getCommand(CurrentContext);
                if (HideIfInterfaceIsNotImplemented)
                    Visibility = Visibility.Visible;
            }
            else
            {
                // Fallback command that can never execute, so the button shows disabled while no
                // matching view is active.
                Command = new DelegateCommand(() => { }, () => false);
                if (HideIfInterfaceIsNotImplemented)
                    Visibility = Visibility.Collapsed;
            }
        }

        protected virtual T CurrentContext { get; set; } 
    }
}
