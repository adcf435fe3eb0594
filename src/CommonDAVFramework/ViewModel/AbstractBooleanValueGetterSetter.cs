/*
 * Getter-setter base whose typed Value is a bool, implemented by subclasses.
 */
using CommonDAVFramework.Helper;

namespace CommonDAVFramework.ViewModel
{
    public abstract class AbstractBooleanValueGetterSetter : AbstractValueGetterSetter
    {
        public abstract bool Value { get; set; }
    }
}
