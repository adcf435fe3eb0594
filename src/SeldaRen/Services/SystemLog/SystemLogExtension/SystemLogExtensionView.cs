using System.Windows.Controls;

namespace SeldaRen.Services.SystemLog.SystemLogExtension
{
    /// <summary>
    /// View of the system log; the code only names it.
    /// </summary>
    public class SystemLogExtensionView : UserControl
    {
    }
}
