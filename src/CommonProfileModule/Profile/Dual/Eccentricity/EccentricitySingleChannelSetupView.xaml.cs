using System.Windows.Controls;

namespace CommonProfileModule.Profile.Dual.Eccentricity
{
    /// <summary>
    /// Setup page of an eccentricity channel: point id, sensor, converter and evaluation.
    /// </summary>
    public partial class EccentricitySingleChannelSetupView : UserControl
    {
        public EccentricitySingleChannelSetupView()
        {
            InitializeComponent();
        }
    }
}
