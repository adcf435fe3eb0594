using System.Windows.Controls;

namespace SyvaTec.Services.WebServerService
{
    /// <summary>
    /// View of the web server service; the code only names it.
    /// </summary>
    public class WebServerServiceView : UserControl
    {
    }
}
