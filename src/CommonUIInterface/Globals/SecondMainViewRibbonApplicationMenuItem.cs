using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;

namespace CommonUIInterface.Globals
{
    /// <summary>
    /// Backstage entry that works on the view model (a T) of the view shown in the second main
    /// region: either a panel built for that view model, or a command taken from it. It follows the
    /// shown view; with no such view there is no panel or command.
    /// </summary>
    public class SecondMainViewRibbonApplicationMenuItem<T> : I18nRibbonApplicationMenuItem where T : class
    {
        private readonly ISecondMainRegionWrapper _secondMainRegionWrapper;
        private readonly Func<T, IRibbonApplicationMenuItemContent> _createContent;
        private readonly Func<T, ICommand> _getCommand;
        private readonly bool _hideIfNotAvailable;

        /// <summary>
        /// The entry opens a panel, built anew for each view model shown.
        /// </summary>
        public SecondMainViewRibbonApplicationMenuItem(string moduleId, string stringId, Func<T, IRibbonApplicationMenuItemContent> createContent)
            : this(moduleId, stringId, createContent, null, false)
        {
        }

        /// <summary>
        /// The entry runs the view model's command; hideIfNotAvailable hides it while no such view
        /// model is shown.
        /// </summary>
        public SecondMainViewRibbonApplicationMenuItem(string moduleId, string stringId, Func<T, ICommand> getCommand, bool hideIfNotAvailable)
            : this(moduleId, stringId, null, getCommand, hideIfNotAvailable)
        {
        }

        private SecondMainViewRibbonApplicationMenuItem(string moduleId, string stringId, Func<T, IRibbonApplicationMenuItemContent> createContent, Func<T, ICommand> getCommand, bool hideIfNotAvailable)
            : base(moduleId, stringId)
        {
            _createContent = createContent;
            _getCommand = getCommand;
            _hideIfNotAvailable = hideIfNotAvailable;
            _secondMainRegionWrapper = ServiceLocator.Current.GetInstance<ISecondMainRegionWrapper>();
            _secondMainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
            ActiveViews_CollectionChanged(null, null);
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first active view counts, as for the editor's ribbon buttons.
            var current = (_secondMainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement)?.DataContext as T;

            if (_createContent != null)
            {
                Content = current != null ? _createContent(current) : null;
            }
            else
            {
                Command = current != null ? _getCommand(current) : null;
                Visible = current == null && _hideIfNotAvailable ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
