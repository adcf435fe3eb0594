using System.Windows.Controls;

namespace SeldaRen.Services.OPCService.Default.Profile.Groups
{
    /// <summary>
    /// View of the OPC UA settings; the code only names it.
    /// </summary>
    public class OpcSettingsView : UserControl
    {
    }
}
