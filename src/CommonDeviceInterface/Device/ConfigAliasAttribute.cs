namespace CommonDeviceInterface.Device
{
    using System;

    /// <summary>
    /// Another full type name under which a config class was written to project and config XML;
    /// reading resolves that name to the class carrying the attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ConfigAliasAttribute : Attribute
    {
        public ConfigAliasAttribute(string fullName)
        {
            FullName = fullName;
        }

        /// <summary>
        /// Gets the full type name the config was written under.
        /// </summary>
        public string FullName { get; }
    }
}
