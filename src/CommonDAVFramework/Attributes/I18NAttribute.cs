/*
 * Class-level attribute storing one module identifier string, set by the constructor and writable
 * later; it cannot be placed on properties.
 */
using System;

namespace CommonDAVFramework.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class I18NAttribute : Attribute
    {
        private string _moduleId;
        public string ModuleId
        {
            get { return _moduleId; }
            set { _moduleId = value; }
        }

        public I18NAttribute(string moduleId)
        {
            ModuleId = moduleId;
        }
    }
}
