using System.Windows.Controls;

namespace GenericUIModule.Views
{
    /// <summary>
    /// Time data tab of a card (its trend widgets), shown by the cards' tabs; the code only names it.
    /// </summary>
    public class GenericTimeDataView : UserControl
    {
    }
}
