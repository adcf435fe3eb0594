using System.Windows.Controls;

namespace SeldaRen.Services.SNTPService.Profile.Groups
{
    /// <summary>
    /// View of the SNTP settings; the code only names it.
    /// </summary>
    public class SNTPSettingsView : UserControl
    {
    }
}
