/*
 * Code-behind for a WPF user control whose visible content comes from its XAML markup.
 */
using System.Windows.Controls;

namespace SyvaTec.Services.SnapshotService.Profile.Groups.TriggerSettings
{
    /// <summary>
    /// Interaction logic for EventTriggerSettingsView.xaml
    /// </summary>
    public partial class EventTriggerSettingsView : UserControl
    {
        public EventTriggerSettingsView()
        {
            // Builds the element tree declared in XAML; without this call the control renders
            // empty.
            InitializeComponent();
        }
    }
}
