using System.Windows.Controls;

namespace JalbeVex.View
{
    /// <summary>
    /// Main view of the relay card (its status tabs); the code only names it.
    /// </summary>
    public class RelayCardView : UserControl
    {
    }
}
