using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon.Dual.Eccentricity
{
    /// <summary>
    /// Setup page of an eccentricity channel: point id, sensor, converter, evaluation.
    /// </summary>
    public partial class EccentricitySingleChannelSetupView : UserControl
    {
        public EccentricitySingleChannelSetupView()
        {
            InitializeComponent();
        }
    }
}
