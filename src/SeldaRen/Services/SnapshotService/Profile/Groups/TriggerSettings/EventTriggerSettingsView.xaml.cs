/*
 * WPF user control with no code-behind logic; its layout comes entirely from the XAML markup the
 * constructor loads.
 */
using DevExpress.Xpf.Core;
using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings;

public partial class EventTriggerSettingsView : UserControl
{
    public EventTriggerSettingsView()
    {
        InitializeComponent();
    }
}
