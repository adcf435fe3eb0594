/*
 * Property attribute naming a group; PropertyHelper.GetGroupAttributeValue returns this name, or
 * null when a property has none.
 */
using System;

namespace CommonDAVFramework.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class GroupAttribute : Attribute
    {
        private string _group;
        public string Group
        {
            get { return _group; }
            set { _group = value; }
        }

        public GroupAttribute(string name)
        {
            _group = name;
        }
    }
}
