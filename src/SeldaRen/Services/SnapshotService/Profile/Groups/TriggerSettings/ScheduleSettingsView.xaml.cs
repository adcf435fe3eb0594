/*
 * WPF user control built from its XAML markup, with a code-behind handler for a toggle button's
 * Checked event.
 */
using System.Windows;
using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings;

/// <summary>
/// Interaction logic for ScheduleSettingsView.xaml
/// </summary>
public partial class ScheduleSettingsView : UserControl
{
    public ScheduleSettingsView()
    {
        // Creates the XAML-declared elements, so it must run before anything touches them.
        InitializeComponent();
    }

    private void ToggleButton_Checked(object sender, RoutedEventArgs e)
    {

    }
}
