using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon.Speed
{
    /// <summary>
    /// Digital outputs of the speed profile.
    /// </summary>
    public partial class SpeedDigitalOutConfigView : UserControl
    {
        public SpeedDigitalOutConfigView()
        {
            InitializeComponent();
        }
    }
}
