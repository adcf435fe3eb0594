using System.Windows.Controls;

namespace DixonProfileModule
{
    /// <summary>
    /// Basic settings of the Dixon monitor card: names of system, rack, card, plant, machine.
    /// </summary>
    public partial class DixonBasicView : UserControl
    {
        public DixonBasicView()
        {
            InitializeComponent();
        }
    }
}
