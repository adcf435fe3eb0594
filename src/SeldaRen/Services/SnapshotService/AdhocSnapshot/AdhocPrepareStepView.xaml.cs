using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.AdhocSnapshot
{
    /// <summary>
    /// Preparation of the ad hoc snapshot: its state and how much pre-trigger data is buffered.
    /// </summary>
    public partial class AdhocPrepareStepView : UserControl
    {
        public AdhocPrepareStepView()
        {
            InitializeComponent();
        }
    }
}
