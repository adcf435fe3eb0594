using System.Xml.Serialization;

namespace AtgCommonModule.FirmwarePackage
{
    /// <summary>
    /// Holds the Version of the File Format
    /// there are two Types of FileFormat:
    /// 1. old one
    /// 2. NA2011
    /// Version 1 == old Format
    /// Version 2 = NA2011 Format
    /// </summary>
    [XmlRoot("FileFormatVersion")]
    public class FileFormatInfo
    {

        /// <summary>
        /// Missing Version keeps "1", which matches none of the versions the loader accepts, so
        /// such a file yields null.
        /// </summary>
        [XmlElement]
        public string Version { get; set; } = "1";
    }
}
