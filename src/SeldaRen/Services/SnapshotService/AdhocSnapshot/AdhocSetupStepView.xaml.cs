using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.AdhocSnapshot
{
    /// <summary>
    /// Settings of the ad hoc snapshot and the channels to grab.
    /// </summary>
    public partial class AdhocSetupStepView : UserControl
    {
        public AdhocSetupStepView()
        {
            InitializeComponent();
        }
    }
}
