using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    /// <summary>
    /// View of the basis settings of a collection task; the code only names it.
    /// </summary>
    public class CollectionTaskBasisSettingsView : UserControl
    {
    }
}
