using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Subparts (limit functions) of a digital output.
    /// </summary>
    public partial class DigitalOutputConfigGroupView : UserControl
    {
        public DigitalOutputConfigGroupView()
        {
            InitializeComponent();
        }
    }
}
