using System.Windows.Controls;

namespace IxveRa.Views
{
    /// <summary>
    /// Developer console of a com card: the typed command (Enter sends it, Up and Down walk the
    /// history) and the card's replies.
    /// </summary>
    public partial class CmdInterfaceView : UserControl
    {
        public CmdInterfaceView()
        {
            InitializeComponent();
        }
    }
}
