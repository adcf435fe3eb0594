using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon.Dual.DistStat
{
    /// <summary>
    /// Setup page of a static distance channel: point id, sensor, converter, evaluation.
    /// </summary>
    public partial class DistStatSingleChannelSetupView : UserControl
    {
        public DistStatSingleChannelSetupView()
        {
            InitializeComponent();
        }
    }
}
