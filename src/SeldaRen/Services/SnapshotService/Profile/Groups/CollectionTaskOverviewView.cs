using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    /// <summary>
    /// Overview of a collection task; the code only names it.
    /// </summary>
    public class CollectionTaskOverviewView : UserControl
    {
    }
}
