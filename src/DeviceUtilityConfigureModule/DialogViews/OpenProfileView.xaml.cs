/*
 * Hosts an open-profile panel in a ribbon application menu, handing the menu's close delegate
 * through to its data context and passing the project tree's selection to that tree's own sub view
 * model.
 */
using CommonUIInterface.Ribbon;
using System.Windows.Controls;

namespace DeviceUtilityConfigureModule.DialogViews
{
    public partial class OpenProfileView : UserControl, IRibbonApplicationMenuItemContent
    {
        public OpenProfileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null whenever the data context is absent or of another type.
        /// </summary>
        public OpenProfileViewModel ViewModel => DataContext as OpenProfileViewModel;

        public System.Action CloseMenu
        {
            get
            {
                if (DataContext != null && DataContext is IRibbonApplicationMenuItemContent)
                    return (DataContext as IRibbonApplicationMenuItemContent).CloseMenu;
                return null;
            }
            set
            {
                // If no suitable data context is set yet, the assigned delegate is silently
                // dropped and the getter keeps returning null.
                if (DataContext != null && DataContext is IRibbonApplicationMenuItemContent)
                    (DataContext as IRibbonApplicationMenuItemContent).CloseMenu = value;
            }
        }

        /// <summary>
        /// A tree's selection cannot be bound, so the project tab learns its selected element here.
        /// </summary>
        private void ProjectTree_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            // The sender's data context is used, not this view's, so the selection reaches the sub
            // view model bound to that tree; a selected item that isn't a ProjectTreeItem sets
            // null.
            if ((sender as System.Windows.FrameworkElement)?.DataContext is FromProjectProfileSubViewModel source)
            {
                source.SelectSource = e.NewValue as ProjectTreeItem;
            }
        }
    }
}
