using System.Windows.Controls;

namespace GenericUIModule.Views
{
    /// <summary>
    /// Developer tab of a card's status metadata (BSON), shown by the cards' tabs; the code only names it.
    /// </summary>
    public class GenericBsonView : UserControl
    {
    }
}
