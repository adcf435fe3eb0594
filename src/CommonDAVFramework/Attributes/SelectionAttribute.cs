using System;

namespace CommonDAVFramework.Attributes
{
    /// <summary>
    /// Attributes to determine a selectionlist on a parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SelectionAttribute : Attribute
    {
        private string _displayMember;
        /// <summary>
        /// Kept under this spelling because it is the public name callers use as a named member.
        /// </summary>
        private string _selectionScr;

        /// <summary>
        /// Initializes a new instance of the SelectionAttribute class.
        /// </summary>
        /// <param name="selectionScr">name of the selection source</param>
        public SelectionAttribute(string selectionScr)
        {
            // Only the source is set here, so DisplayMember stays null with this constructor.
            SelectionScr = selectionScr;
        }

        /// <summary>
        /// Initializes a new instance of the SelectionAttribute class.
        /// </summary>
        /// <param name="selectionScr">name of the selection source</param>
        /// <param name="displayMember">the member used for display</param>
        public SelectionAttribute(string selectionScr, string displayMember)
        {
            SelectionScr = selectionScr;
            DisplayMember = displayMember;
        }

        /// <summary>
        /// The member to display in the selection.
        /// </summary>
        public string DisplayMember
        {
            get { return _displayMember; }
            // Protected setters mean the values can only be set through a constructor or a
            // subclass, not as named arguments.
            protected set { _displayMember = value; }
        }

        /// <summary>
        /// The datasource for the selection.
        /// </summary>
        public string SelectionScr
        {
            get { return _selectionScr; }
            protected set { _selectionScr = value; }
        }
    }
}
