/*
 * Getter-setter base for choosing among items: the current SelectionItem and its candidate
 * collection, which only subclasses may replace.
 */
using CommonDAVFramework.Helper;
using System.Collections.ObjectModel;

namespace CommonDAVFramework.ViewModel
{
    public abstract class AbstractSelectionValueGetterSetter : AbstractValueGetterSetter
    {
        public abstract SelectionItem Value { get; set; }
        public abstract ObservableCollection<SelectionItem> PossibleValues { get; protected set; }
    }
}
