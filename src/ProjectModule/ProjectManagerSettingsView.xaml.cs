/*
 * Code-behind for a settings user control that loads its markup and clears the default flag on a
 * report logo once keyboard focus enters or leaves the presenter showing it.
 */
using CommonAdministrativeInterface.Reporting;
using System.Windows;
using System.Windows.Controls;

namespace ProjectModule
{
    /// <summary>
    /// Interaction logic for ProjectManagerSettingsView.xaml
    /// </summary>
    public partial class ProjectManagerSettingsView : UserControl
    {
        public ProjectManagerSettingsView()
        {
            InitializeComponent();
        }

        private void ContentPresenter_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The new value is not checked, so both gaining and losing focus clear the flag; other
            // content types are left unchanged.
            if (e.Property.Name.Equals("IsKeyboardFocusWithin") && sender is ContentPresenter)
            {
                ContentPresenter presenter = ((ContentPresenter)sender);

                if (presenter.Content is ReportLogo)
                    ((ReportLogo)presenter.Content).IsDefault = false;
            }
        }
    }
}
