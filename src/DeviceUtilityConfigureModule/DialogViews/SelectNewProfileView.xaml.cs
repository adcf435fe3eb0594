/*
 * A ribbon application menu view that keeps no state of its own; it exposes its DataContext as a
 * typed view model and passes the menu-closing callback through to it.
 */
using CommonUIInterface.Ribbon;
using DeviceUtilityConfigureModule.ViewModels;
using System;
using System.Windows.Controls;

namespace DeviceUtilityConfigureModule.DialogViews
{
    /// <summary>
    /// Interaction logic for SelectNewProfileView.xaml
    /// </summary>
    public partial class SelectNewProfileView : UserControl, IRibbonApplicationMenuItemContent
    {
        public SelectNewProfileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is unset or is another type.
        /// </summary>
        public SelectNewProfileViewModel ViewModel {
            get { return DataContext as SelectNewProfileViewModel; }
        }

        /// <summary>
        /// Stored on the DataContext. If the DataContext does not implement the interface, reads
        /// return null and writes are lost, so assign it after DataContext.
        /// </summary>
        public Action CloseMenu
        {
            get { return DataContext != null && DataContext is IRibbonApplicationMenuItemContent ? (DataContext as IRibbonApplicationMenuItemContent).CloseMenu : null; }
            set { if (DataContext != null && DataContext is IRibbonApplicationMenuItemContent) (DataContext as IRibbonApplicationMenuItemContent).CloseMenu = value; }
        }
    }
}
