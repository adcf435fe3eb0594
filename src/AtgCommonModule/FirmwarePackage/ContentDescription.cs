/*
 * Describes the XML form of the ContentDescription.xml part inside a firmware package, which
 * BootLoaderManager reads with XmlSerializer.
 */
using CommonDeviceInterface.BootLoader;

using System.Collections.Generic;
using System.Xml.Serialization;

namespace AtgCommonModule.FirmwarePackage
{
    [XmlRoot("ContentDescription")]
    public class ContentDescription : IContentDescription
    {
        [XmlElement("Version")]
        public string Version { get; set; }

        [XmlArray("ComponentVersions")]
        [XmlArrayItem("ComponentVersion")]
        public List<ComponentVersion> ComponentVersions { get; set; }

        [XmlElement("MinVersion")]
        public string MinVersion { get; set; }

        [XmlElement("TargetPart")]
        public string TargetPart { get; set; }

        [XmlElement("TargetDevice")]
        public string TargetDevice { get; set; }

        /// <summary>
        /// The hardware bounds are kept as text. VersionHelper parses them as integers and falls
        /// back to a per-device table when either bound is absent.
        /// </summary>
        [XmlElement("HwMin")]
        public string MinHwRevision { get; set; }
        
        [XmlElement("HwMax")]
        public string MaxHwRevision { get; set; }
    }
}
