using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.TeaserProfile.Groups
{
    /// <summary>
    /// View of the any-channel grab settings; the code only names it.
    /// </summary>
    public class BasicSettingsView : UserControl
    {
    }
}
