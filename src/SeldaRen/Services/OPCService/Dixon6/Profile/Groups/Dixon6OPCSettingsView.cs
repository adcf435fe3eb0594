using System.Windows.Controls;

namespace SeldaRen.Services.OPCService.Dixon6.Profile.Groups
{
    /// <summary>
    /// View of the OPC UA settings of interface 1.5; the code only names it.
    /// </summary>
    public class Dixon6OPCSettingsView : UserControl
    {
    }
}
