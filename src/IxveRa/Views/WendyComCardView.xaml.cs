using System.Windows.Controls;

namespace IxveRa.Views
{
    /// <summary>
    /// Main view of a com card: its name, online state and state, and its tabs.
    /// </summary>
    public partial class WendyComCardView : UserControl
    {
        public WendyComCardView()
        {
            InitializeComponent();
        }
    }
}
