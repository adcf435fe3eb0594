using System.Windows.Controls;

namespace RalveZo.Profile.Groups
{
    /// <summary>
    /// IP settings page of one LAN of the ComCard Pro.
    /// </summary>
    public partial class TelterenIpSettingsView : UserControl
    {
        public TelterenIpSettingsView()
        {
            InitializeComponent();
        }
    }
}
