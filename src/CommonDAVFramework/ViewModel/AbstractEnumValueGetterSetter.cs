/*
 * Getter-setter base holding an enumeration choice: the selected EnumItem and the items it may
 * take, both left to subclasses.
 */
using CommonDAVFramework.Helper;
using System.Collections.ObjectModel;

namespace CommonDAVFramework.ViewModel
{
    public abstract class AbstractEnumValueGetterSetter : AbstractValueGetterSetter
    {
        public abstract EnumItem Value { get; set; }
        public abstract ObservableCollection<EnumItem> PossibleValues { get; protected set; }
    }
}
