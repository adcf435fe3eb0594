using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using CommonDeviceInterface.Profile;
using CommonUIInterface.Regions;

namespace DeviceUtilityConfigureModule
{
    /// <summary>
    /// The configuration editor as second main view; its view model is the EditorViewModel, and
    /// closing the editor there closes the view.
    /// </summary>
    public partial class EditorView : UserControl, ISecondMainView
    {
        public EditorView()
        {
            InitializeComponent();
        }

        public EditorViewModel ViewModel => DataContext as EditorViewModel;

        public event EventHandler<CancelEventArgs> OnClosing
        {
            add { ViewModel.OnClosing += value; }
            remove { ViewModel.OnClosing -= value; }
        }

        /// <summary>
        /// The editor's backstage entries and ribbon tab belong to this context.
        /// </summary>
        public string RibbonContext => "editor";

        private void ConfigGroups_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel?.Profile != null && e.NewValue is ProfileConfigGroup group)
            {
                ViewModel.Profile.SelectedGroup = group;
            }
        }
    }
}
