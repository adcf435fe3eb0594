using System.Windows.Controls;

namespace SyvaTec.Services.OPCService.Profile.Groups
{
    /// <summary>
    /// View of the OPC UA service settings; the code only names it.
    /// </summary>
    public class OpcServiceSettingsView : UserControl
    {
    }
}
