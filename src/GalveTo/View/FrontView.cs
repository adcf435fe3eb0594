using System.Windows.Controls;

namespace GalveTo.View
{
    /// <summary>
    /// Front panel of the Dixon temperature/process card in the rack and in the preview; the code only names it.
    /// </summary>
    public class FrontView : UserControl
    {
    }
}
