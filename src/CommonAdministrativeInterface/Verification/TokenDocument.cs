/*
 * Describes the XML layout of a token document for XmlSerializer. The root element holds the token
 * type, serial number, expiration date and signature, plus a Features wrapper containing one
 * Feature element per entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CommonAdministrativeInterface.Verification
{
    [XmlRoot(ElementName = "TokenDocument", IsNullable = false)]
    public class TokenDocument
    {
        [XmlElement("TokenType")]
        public string TokenType { get; set; }

        [XmlElement("TokenSerialNumber")]
        public string TokenSerialNumber { get; set; }

        [XmlElement("ExpirationDate")]
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// This serializes as a Features element containing Feature children, and the list starts
        /// out empty instead of null.
        /// </summary>
        [XmlArray(ElementName = "Features")]
        [XmlArrayItem("Feature", typeof(Feature))]
        public List<Feature> Features { get; set; } = new List<Feature>();

        [XmlElement("Signature")]
        public String Signature { get; set; }
    }

    /// <summary>
    /// Each feature is written as a Feature element whose Name and Value are XML attributes;
    /// XmlSerializer handles these public fields the same way it handles properties.
    /// </summary>
    public class Feature
    {
        [XmlAttribute("Name")]
        public string Name;

        [XmlAttribute("Value")]
        public string Value;
    }
}
