using System.Windows.Controls;

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended.SystemLogExtensionExtendedLostEventsView
{
    /// <summary>
    /// The gaps in the sequence numbers of the system log: from which to which number, and how
    /// many events are lost.
    /// </summary>
    public partial class LostEventsView : UserControl
    {
        public LostEventsView()
        {
            InitializeComponent();
        }
    }
}
