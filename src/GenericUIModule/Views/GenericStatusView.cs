using System.Windows.Controls;

namespace GenericUIModule.Views
{
    /// <summary>
    /// Overview tab of a card: its status tree, shown by the cards' tabs; the code only names it.
    /// </summary>
    public class GenericStatusView : UserControl
    {
    }
}
