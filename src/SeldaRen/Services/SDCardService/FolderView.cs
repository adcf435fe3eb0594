using System.Windows.Controls;

namespace SeldaRen.Services.SDCardService
{
    /// <summary>
    /// View of a folder of the SD card; the code only names it.
    /// </summary>
    public class FolderView : UserControl
    {
    }
}
