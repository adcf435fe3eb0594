using System.Windows.Controls;

namespace GenericUIModule.Views
{
    /// <summary>
    /// Details tab of a card, shown by the cards' tabs; the code only names it.
    /// </summary>
    public class GenericDetailsView : UserControl
    {
    }
}
