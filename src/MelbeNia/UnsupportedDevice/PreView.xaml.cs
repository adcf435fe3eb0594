using System.Windows.Controls;

namespace MelbeNia.UnsupportedDevice
{
    /// <summary>
    /// Preview of an unsupported device: its name.
    /// </summary>
    public partial class PreView : UserControl
    {
        public PreView()
        {
            InitializeComponent();
        }
    }
}
