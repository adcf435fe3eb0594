using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon.Dual
{
    /// <summary>
    /// Setup page of a vibration channel: point id, sensor, converter, evaluation and measuring range.
    /// </summary>
    public partial class VibrationSingleChannelSetupView : UserControl
    {
        public VibrationSingleChannelSetupView()
        {
            InitializeComponent();
        }
    }
}
