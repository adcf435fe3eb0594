using System.Windows.Controls;

namespace LanviVia.View
{
    /// <summary>
    /// Main view of the Wendy temperature/process card; the code only names it.
    /// </summary>
    public class WendyTempProcCardView : UserControl
    {
    }
}
