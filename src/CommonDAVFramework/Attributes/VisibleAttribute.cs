using System;

namespace CommonDAVFramework.Attributes
{
    /// <summary>
    /// Attribute to determine the visibility of a parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class VisibleAttribute : Attribute
    {
        private string _visible;

        /// <summary>
        /// datasource for the Visible
        /// </summary>
        public string Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// The bool form is turned into the same "true"/"false" text the string form takes, so
        /// readers handle one representation.
        /// </summary>
        public VisibleAttribute(bool value)
        {
            Visible = value ? "true" : "false";
        }

        /// <summary>
        /// The string form lets the visibility name a data source instead of a fixed value.
        /// </summary>
        public VisibleAttribute(string value)
        {
            Visible = value;
        }

    }
}
