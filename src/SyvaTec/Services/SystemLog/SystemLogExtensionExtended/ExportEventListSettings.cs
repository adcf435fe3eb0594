/*
 * Holds a single string, LastExportPath, serialized with XmlSerializer as an XML element.
 */
using System.Xml.Serialization;

namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended;

[XmlRoot]
public class ExportEventListSettings
{
    [XmlElement]
    public string LastExportPath { get; set; }


    public ExportEventListSettings()
    {
    }
}
