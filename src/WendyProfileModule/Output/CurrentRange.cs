/*
 * Pairs an internal name and a display text with a CurrentOutMode value. The private setters mean
 * all three values are fixed when the object is constructed, and none of them can be changed
 * afterwards.
 */
using PelraVia.GeneratedCode;

namespace WendyProfileModule.Output
{
    public class CurrentRange
    {
        private string _name;
        private string _displayName;
        private CurrentOutMode _value;

        public CurrentRange(string name, string displayName, CurrentOutMode value)
        {
            Value = value;
            DisplayName = displayName;
            Name = name;
        }

        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            private set { _displayName = value; }
        }

        public CurrentOutMode Value
        {
            get { return _value; }
            private set { _value = value; }
        }
    }
}
