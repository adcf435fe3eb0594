using System.Windows.Controls;

namespace CommonProfileModule.Profile.Dual.DistStat
{
    /// <summary>
    /// Setup page of a static displacement channel: point id, sensor, converter and evaluation.
    /// </summary>
    public partial class DistStatSingleChannelSetupView : UserControl
    {
        public DistStatSingleChannelSetupView()
        {
            InitializeComponent();
        }
    }
}
