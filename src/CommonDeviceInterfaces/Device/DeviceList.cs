namespace CommonDeviceInterfaces.Device
{
    using System;
    using System.Collections.ObjectModel;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// List of devices that can be written to XML. Each device is written inside a Device element
    /// that names its class, so that it can be created again.
    /// </summary>
    public class DeviceList : ObservableCollection<IDevice>, IXmlSerializable
    {
        private const string DeviceElement = "Device";

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The class of each device is searched in every loaded assembly; an unknown name throws.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }

            while (reader.IsStartElement(DeviceElement))
            {
                var className = reader.GetAttribute(nameof(Type.FullName));

                Type type = null;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(className);
                    if (type != null)
                    {
                        break;
                    }
                }

                if (type == null || !typeof(IDevice).IsAssignableFrom(type))
                {
                    throw new Exception($"Unkown device type: {className}");
                }

                reader.ReadStartElement(DeviceElement);
                Add((IDevice)new XmlSerializer(type).Deserialize(reader));
                reader.ReadEndElement();
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (IDevice device in this)
            {
                writer.WriteStartElement(DeviceElement);
                writer.WriteAttributeString(nameof(Type.FullName), device.GetType().FullName);
                new XmlSerializer(device.GetType()).Serialize(writer, device);
                writer.WriteEndElement();
            }
        }
    }
}
