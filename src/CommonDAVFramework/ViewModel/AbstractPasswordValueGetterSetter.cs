/*
 * Getter-setter base whose abstract Value is a string, implemented by subclasses.
 */
using CommonDAVFramework.Helper;

namespace CommonDAVFramework.ViewModel
{
    public abstract class AbstractPasswordValueGetterSetter : AbstractValueGetterSetter
    {
        public abstract string Value { get; set; }
    }
}
