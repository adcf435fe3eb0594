using System.Windows.Controls;

namespace WendyRackModule.Racks.RedundantRelayRack
{
    /// <summary>
    /// View of a redundant relay rack: its slots with their cards.
    /// </summary>
    public partial class RedundantRelayRackView : UserControl
    {
        public RedundantRelayRackView()
        {
            InitializeComponent();
        }
    }
}
