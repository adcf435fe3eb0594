using System.Windows.Controls;

namespace CommonProfileModule.Profile.Speed
{
    /// <summary>
    /// Configuration group of the speed card digital outputs: one row per output, the limit suppression and the bypass setting.
    /// </summary>
    public partial class SpeedDigitalOutConfigView : UserControl
    {
        public SpeedDigitalOutConfigView()
        {
            InitializeComponent();
        }
    }
}
