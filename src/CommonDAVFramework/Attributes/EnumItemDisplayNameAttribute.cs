using System;

namespace CommonDAVFramework.Attributes
{
    /// <summary>
    /// Gives an enum member a display name; repeat it once per value on the enum or property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Property, AllowMultiple = true)]
    public class EnumItemDisplayNameAttribute : Attribute
    {
        private object _enumValue;
        private string _displayName;

        /// <summary>
       /// Order of items when the Items do not have a specific value or are gerneral Items for the Enum
        /// </summary>
        private int _order;

        /// <summary>
        /// Lookups match EnumValue against the enum by ToString text, so pass the enum member
        /// itself.
        /// </summary>
        public EnumItemDisplayNameAttribute(object enumValue, string displayName, int order = 0)
        {
            this.EnumValue = enumValue;
            this.DisplayName = displayName;
            this.Order = order;          
        }

        public object EnumValue
        {
            get { return _enumValue; }
            private set { _enumValue = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            private set { _displayName = value; }
        }

        /// <summary>
        /// Order is the only settable part after construction.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }
    }
}
