using System.Windows.Controls;

namespace SeldaRen.Services.OPCService.Default
{
    /// <summary>
    /// View of the OPC UA service; the code only names it.
    /// </summary>
    public class OPCServiceView : UserControl
    {
    }
}
