using System.Windows.Controls;

namespace SeldaRen.Services.SNTPService
{
    /// <summary>
    /// View of the SNTP service; the code only names it.
    /// </summary>
    public class SNTPServiceView : UserControl
    {
    }
}
