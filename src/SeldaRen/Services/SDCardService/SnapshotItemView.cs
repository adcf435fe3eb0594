using System.Windows.Controls;

namespace SeldaRen.Services.SDCardService
{
    /// <summary>
    /// View of a snapshot on the SD card; the code only names it.
    /// </summary>
    public class SnapshotItemView : UserControl
    {
    }
}
