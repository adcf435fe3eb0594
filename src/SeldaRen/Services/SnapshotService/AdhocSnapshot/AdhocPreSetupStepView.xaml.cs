using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.AdhocSnapshot
{
    /// <summary>
    /// First page of the ad hoc snapshot: the user confirms the warning.
    /// </summary>
    public partial class AdhocPreSetupStepView : UserControl
    {
        public AdhocPreSetupStepView()
        {
            InitializeComponent();
        }
    }
}
