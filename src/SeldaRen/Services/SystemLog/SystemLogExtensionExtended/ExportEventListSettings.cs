/*
 * XML-serialized settings remembering the last path used to export the event list.
 */
using System.Xml.Serialization;

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended
{
    [XmlRoot]
    public class ExportEventListSettings
    {
        [XmlElement]
        public string LastExportPath { get; set; }
    }
}
