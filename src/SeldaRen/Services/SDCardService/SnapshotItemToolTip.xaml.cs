using System.Windows.Controls;

namespace SeldaRen.Services.SDCardService
{
    /// <summary>
    /// Tooltip of a snapshot on the SD card: its name and time, and its trigger.
    /// </summary>
    public partial class SnapshotItemToolTip : UserControl
    {
        public SnapshotItemToolTip()
        {
            InitializeComponent();
        }
    }
}
