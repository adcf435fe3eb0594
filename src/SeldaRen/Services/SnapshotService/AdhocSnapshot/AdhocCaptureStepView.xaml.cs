using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.AdhocSnapshot
{
    /// <summary>
    /// Capture of the ad hoc snapshot: its progress and result.
    /// </summary>
    public partial class AdhocCaptureStepView : UserControl
    {
        public AdhocCaptureStepView()
        {
            InitializeComponent();
        }
    }
}
