/*
 * Pairs a CurrentOutMode value with a name and a display label, all set once by the constructor
 * and read-only outside the class.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.Output
{
    public class CurrentRange
    {
        public CurrentRange(string name, string displayName, CurrentOutMode value)
        {
            Value = value;
            DisplayName = displayName;
            Name = name;
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public CurrentOutMode Value { get; private set; }
    }
}
