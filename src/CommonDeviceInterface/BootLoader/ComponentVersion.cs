/*
 * Maps one component version to XML: the name attribute plus the element text as version.
 */
using System.Xml.Serialization;

namespace CommonDeviceInterface.BootLoader
{
    public class ComponentVersion
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlText]
        public string Version { get; set; } = string.Empty;
    }
}
