/*
 * Getter-setter base with a string Value and a separate double HiddenValue, both abstract.
 */
namespace CommonDAVFramework.ViewModel
{
    public abstract class AbstractNumericValueGetterSetter : AbstractValueGetterSetter
    {
        public abstract string Value { get; set; }
        public abstract double HiddenValue { get; set; }
    }
}
