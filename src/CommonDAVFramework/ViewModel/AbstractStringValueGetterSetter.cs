/*
 * Getter-setter base for text, with an abstract string Value and an IsMultiLine flag.
 */
using CommonDAVFramework.Helper;

namespace CommonDAVFramework.ViewModel
{
    public abstract class AbstractStringValueGetterSetter : AbstractValueGetterSetter
    {
        public abstract string Value { get; set; }
        public abstract bool IsMultiLine { get; set; }
    }
}
