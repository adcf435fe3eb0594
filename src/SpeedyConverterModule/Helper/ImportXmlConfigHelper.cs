/*
 * Turns an XML configuration file into a BsonDocument. The text is read with newlines and tabs
 * removed, so string values lose them too. Element names made only of digits and hyphens are
 * prefixed so that XmlDocument accepts them. The tree is then walked recursively to build dotted
 * paths from element names. Each element that has a "type" attribute becomes one BSON value at its
 * path, with the prefix stripped. For example, <root><Settings><X
 * type="BsonInt32Element">5</X></Settings></root> sets "Settings.X" to 5, and the root element's
 * own name never appears in a path.
 */
using BsonParser;

using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace SpeedyConverterModule.Helper
{
    public static class ImportXmlConfigHelper
    {

        private static readonly string tmpElementNameEscapeString = "__escaped_name__";
        public static BsonDocument GetBsonConfigByXmlFile(string xmlFilePath)
        {
            string xml = System.IO.File.ReadAllText(xmlFilePath).Replace("\n", "").Replace("\t", "");
            xml = ConvertInvalidElementNames(xml);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            BsonDocument bsonDocument = new BsonDocument();
            // Starts with an empty path so the root element adds no segment.
            TraverseAndSetBsonElements(bsonDocument, doc.DocumentElement, "");

            return bsonDocument;
        }
        /// <summary>
        /// Rewrites &lt;0 ...&gt;x&lt;/0&gt; to &lt;__escaped_name__0
        /// ...&gt;x&lt;/__escaped_name__0&gt;. The \1 backreference and the "open" balancing group,
        /// which counts nested elements of the same name, pair each element with its own closing
        /// tag; the inner text is rewritten the same way, so nested elements are escaped too.
        /// </summary>
        private static string ConvertInvalidElementNames(string xml)
        {
            string pattern = @"<([\d-]+)([^>]*)>((?:<\1[\s>](?<open>)|<\/\1>(?<-open>)|(?!<\/?\1[\s>]).)*?(?(open)(?!)))<\/\1>";
            return Regex.Replace(xml, pattern, match =>
            {
                string elementName = match.Groups[1].Value;
                string attributes = match.Groups[2].Value;
                string text = match.Groups[3].Value;

                string newElementName = tmpElementNameEscapeString + elementName;

                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("<");
                stringBuilder.Append(newElementName);
                stringBuilder.Append(attributes);
                stringBuilder.Append(">");
                // Regex.Replace does not rescan text inside a match, so the inner text is
                // converted by recursion.
                stringBuilder.Append(ConvertInvalidElementNames(text));
                stringBuilder.Append("</");
                stringBuilder.Append(newElementName);
                stringBuilder.Append(">");
                return stringBuilder.ToString();
            });
        }

        private static void TraverseAndSetBsonElements(BsonDocument bson, XmlNode node, string path)
        {
            // An element with attributes is a leaf. If it has no "type" attribute it returns here,
            // and its whole subtree is skipped.
            if (node as XmlElement != null && (node as XmlElement).HasAttributes)
            {
                XmlAttribute typeAttribute = node.Attributes["type"];

                if (typeAttribute == null)
                {
                    return;
                }

                string type = typeAttribute.Value;

                // Replace strips the prefix anywhere in the path, so escaped container names such
                // as "0" and the leaf name are both restored.
                path = path.Replace(tmpElementNameEscapeString, "");

                if (type == typeof(BsonInt8Element).Name)
                {
                    // Parse calls throw on malformed or out-of-range text, which aborts the whole
                    // import. Float and double take no group separators: they are read as the export
                    // writes them, in the current culture, or else with a decimal point.
                    bson.SetElement(path, sbyte.Parse(node.InnerText));
                }
                else if (type == typeof(BsonUInt8Element).Name)
                {
                    bson.SetElement(path, byte.Parse(node.InnerText));
                }
                else if (type == typeof(BsonInt16Element).Name)
                {
                    bson.SetElement(path, Int16.Parse(node.InnerText));
                }
                else if (type == typeof(BsonUInt16Element).Name)
                {
                    bson.SetElement(path, UInt16.Parse(node.InnerText));
                }
                else if (type == typeof(BsonInt32Element).Name)
                {
                    bson.SetElement(path, Int32.Parse(node.InnerText));
                }
                else if (type == typeof(BsonUInt32Element).Name)
                {
                    bson.SetElement(path, UInt32.Parse(node.InnerText));
                }
                else if (type == typeof(BsonInt64Element).Name)
                {
                    bson.SetElement(path, Int64.Parse(node.InnerText));
                }
                else if (type == typeof(BsonUInt64Element).Name)
                {
                    bson.SetElement(path, UInt64.Parse(node.InnerText));
                }
                else if (type == typeof(BsonFloatElement).Name)
                {
                    // In a culture whose decimal separator is a comma, "1,5" parses on the first
                    // try. "1.5" fails there, because NumberStyles.Float allows no group
                    // separators, and is then read invariantly as 1.5.
                    bson.SetElement(path, Single.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.CurrentCulture, out float value) ? value : Single.Parse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture));
                }
                else if (type == typeof(BsonDoubleElement).Name)
                {
                    bson.SetElement(path, Double.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.CurrentCulture, out double value) ? value : Double.Parse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture));
                }
                else if (type == typeof(BsonStringElement).Name)
                {
                    bson.SetElement(path, node.InnerText);
                }
                else if (type == typeof(BsonBoolElement).Name)
                {
                    bson.SetElement(path, Boolean.Parse(node.InnerText));
                }                                                              
                else if (type == typeof(BsonDateTimeElement).Name)
                {
                    // The inner text is read as a Windows file time count and converted to a UTC
                    // DateTime.
                    bson.SetElement(path, DateTime.FromFileTimeUtc(Int64.Parse(node.InnerText)));
                }
                else if (type == typeof(BsonIpV4AddressElement).Name)
                {
                    throw new NotSupportedException("BsonIpV4AddressElement is not supported yet");
                }
                else if (type == typeof(BsonBlockDataSourceElement).Name)
                {
                    throw new NotSupportedException("BsonBlockDataSourceElement is not supported yet");
                }                                                                                 
                else
                {
                    // Any type name not handled above throws, and this ends the whole import.
                    throw new NotSupportedException("Type '" + type + "' is not supported yet");
                }
            }
            else
            {
                // An element without attributes is a container. The trailing dot makes its
                // children's paths "Parent.Child", while the root keeps "".
                if (path != "")
                {
                    path += ".";
                }
            }
            foreach (XmlNode child in node.ChildNodes)
            {
                // Text nodes are visited too, and "#text" is appended to their path. They are not
                // elements and have no children, so nothing is written for them.
                TraverseAndSetBsonElements(bson, child, path + child.Name);
            }
        }
    }
}
