using System.Windows.Controls;

namespace CommonProfileModule.Profile
{
    /// <summary>
    /// Configuration group of a digital output: the feeder it monitors and the limit functions (subparts) of that feeder.
    /// </summary>
    public partial class DigitalOutputConfigGroupView : UserControl
    {
        public DigitalOutputConfigGroupView()
        {
            InitializeComponent();
        }
    }
}
