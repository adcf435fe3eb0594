/*
 * WPF user control code-behind that adds no logic of its own.
 */
using System.Windows.Controls;

namespace SyvaTec.Services.SnapshotService.Profile.Groups;

public partial class CollectionTaskTriggerListView : UserControl
{
    public CollectionTaskTriggerListView()
    {
        // Builds the content declared in the control's XAML.
        InitializeComponent();
    }
}
