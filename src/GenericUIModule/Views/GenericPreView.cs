using System.Windows.Controls;

namespace GenericUIModule.Views
{
    /// <summary>
    /// Overview panel of a card in the left hand selection bar, shown by the cards' devices; the code only names it.
    /// </summary>
    public class GenericPreView : UserControl
    {
    }
}
