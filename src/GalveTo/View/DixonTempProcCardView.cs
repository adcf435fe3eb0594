using System.Windows.Controls;

namespace GalveTo.View
{
    /// <summary>
    /// Main view of the Dixon temperature/process card; the code only names it.
    /// </summary>
    public class DixonTempProcCardView : UserControl
    {
    }
}
