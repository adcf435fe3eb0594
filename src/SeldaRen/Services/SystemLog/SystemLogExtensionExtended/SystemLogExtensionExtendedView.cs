using System.Windows.Controls;

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended
{
    /// <summary>
    /// View of the extended system log; the code only names it.
    /// </summary>
    public class SystemLogExtensionExtendedView : UserControl
    {
    }
}
