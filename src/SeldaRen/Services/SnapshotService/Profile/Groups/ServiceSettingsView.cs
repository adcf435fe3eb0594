using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    /// <summary>
    /// View of the snapshot service's network settings; the code only names it.
    /// </summary>
    public class ServiceSettingsView : UserControl
    {
    }
}
