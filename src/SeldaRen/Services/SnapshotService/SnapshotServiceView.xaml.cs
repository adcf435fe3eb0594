using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService
{
    /// <summary>
    /// View of the snapshot service: its name, online state and status tabs.
    /// </summary>
    public partial class SnapshotServiceView : UserControl
    {
        public SnapshotServiceView()
        {
            InitializeComponent();
        }
    }
}
