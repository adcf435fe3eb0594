using System.Windows.Controls;

namespace MelbeNia.UnsupportedDevice
{
    /// <summary>
    /// Main view of an unsupported device: its name and the command that removes it.
    /// </summary>
    public partial class View : UserControl
    {
        public View()
        {
            InitializeComponent();
        }
    }
}
