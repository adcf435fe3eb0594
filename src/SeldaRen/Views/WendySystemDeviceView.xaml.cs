using System.Windows.Controls;

namespace SeldaRen.Views
{
    /// <summary>
    /// View of a Wendy system: its name, online state and state, and its racks.
    /// </summary>
    public partial class WendySystemDeviceView : UserControl
    {
        public WendySystemDeviceView()
        {
            InitializeComponent();
        }
    }
}
