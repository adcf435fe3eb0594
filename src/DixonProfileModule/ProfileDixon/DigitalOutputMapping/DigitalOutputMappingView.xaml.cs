using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon.DigitalOutputMapping
{
    /// <summary>
    /// Mapping of the sources onto the digital outputs.
    /// </summary>
    public partial class DigitalOutputMappingView : UserControl
    {
        public DigitalOutputMappingView()
        {
            InitializeComponent();
        }
    }
}
