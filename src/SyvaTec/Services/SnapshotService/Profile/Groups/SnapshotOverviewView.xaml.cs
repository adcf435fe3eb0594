/*
 * Code-behind for a WPF user control whose content comes from its XAML markup.
 */
using System.Windows.Controls;

namespace SyvaTec.Services.SnapshotService.Profile.Groups;

public partial class SnapshotOverviewView : UserControl
{
    public SnapshotOverviewView()
    {
        // Named XAML elements stay unset until this runs.
        InitializeComponent();
    }
}
