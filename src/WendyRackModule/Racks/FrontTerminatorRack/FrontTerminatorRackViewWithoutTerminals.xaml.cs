using System.Windows.Controls;

namespace WendyRackModule.Racks.FrontTerminatorRack
{
    /// <summary>
    /// View of a front terminator rack (its terminals are not drawn): its slots with their cards.
    /// </summary>
    public partial class FrontTerminatorRackViewWithoutTerminals : UserControl
    {
        public FrontTerminatorRackViewWithoutTerminals()
        {
            InitializeComponent();
        }
    }
}
