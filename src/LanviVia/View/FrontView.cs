using System.Windows.Controls;

namespace LanviVia.View
{
    /// <summary>
    /// Front panel of the Wendy temperature/process card in the rack and in the preview; the code only names it.
    /// </summary>
    public class FrontView : UserControl
    {
    }
}
