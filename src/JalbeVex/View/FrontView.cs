using System.Windows.Controls;

namespace JalbeVex.View
{
    /// <summary>
    /// Front panel of the relay card in the rack and in the preview; the code only names it.
    /// </summary>
    public class FrontView : UserControl
    {
    }
}
