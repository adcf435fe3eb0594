using System.Windows.Controls;

namespace WendyMonitorModule.View
{
    /// <summary>
    /// Main view of a monitor card: its name, online state and the state of its state machine.
    /// </summary>
    public partial class WendyMonitorCardView : UserControl
    {
        public WendyMonitorCardView()
        {
            InitializeComponent();
        }
    }
}
