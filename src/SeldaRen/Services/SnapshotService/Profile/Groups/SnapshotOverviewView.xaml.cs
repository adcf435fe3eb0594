/*
 * Code-behind for a WPF user control whose layout comes from its paired XAML markup.
 */
using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    /// <summary>
    /// Interaction logic for SnapshotOverviewView.xaml
    /// </summary>
    public partial class SnapshotOverviewView : UserControl
    {
        public SnapshotOverviewView()
        {
            // Loads the XAML-declared visual tree for this control.
            InitializeComponent();
        }
    }
}
