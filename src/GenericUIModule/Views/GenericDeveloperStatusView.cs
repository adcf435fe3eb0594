using System.Windows.Controls;

namespace GenericUIModule.Views
{
    /// <summary>
    /// Developer tab of a card's status, shown by the cards' tabs; the code only names it.
    /// </summary>
    public class GenericDeveloperStatusView : UserControl
    {
    }
}
