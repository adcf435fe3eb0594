using System.Windows.Controls;

namespace MelbeNia.UnsupportedDevice
{
    /// <summary>
    /// Front panel of an unsupported device in the rack: its name.
    /// </summary>
    public partial class FrontView : UserControl
    {
        public FrontView()
        {
            InitializeComponent();
        }
    }
}
