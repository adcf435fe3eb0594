using System.Windows.Controls;

namespace WendyRackModule.Racks.SystemRack
{
    /// <summary>
    /// View of a system rack: its slots with their cards.
    /// </summary>
    public partial class SystemRackView : UserControl
    {
        public SystemRackView()
        {
            InitializeComponent();
        }
    }
}
