/*
 * Lets a device configuration whose concrete type is not known in advance round-trip through
 * XmlSerializer. WriteXml stores the runtime type's full name in a FullName attribute and
 * serializes the object inside the wrapper element. ReadXml reads that name back, resolves it
 * through a static name-to-type table, and deserializes the inner element with a serializer built
 * for that type. The table is filled on the first lookup from every IDeviceConfig implementation
 * in the assemblies loaded at that moment, and all instances share it.
 */
using CommonDeviceInterfaces.Device;

using log4net;

using System;

using System.Collections.Generic;

using System.Linq;



using System.Xml;

using System.Xml.Schema;

using System.Xml.Serialization;



namespace ProjectModule

{
    public class DeviceConfigWrapper : IXmlSerializable

    {

        private static readonly ILog logger = LogManager.GetLogger(typeof(DeviceConfigWrapper));



        private static readonly object typeListMutex = new object();



        /// <summary>
        /// Maps full type names and alias names to IDeviceConfig types. It stays null until the
        /// first non-empty lookup builds it and is never rebuilt, so assemblies loaded later are
        /// not scanned.
        /// </summary>
        private static Dictionary<string, Type> typeList = null;



        public IDeviceConfig Config { get; set; }



        public XmlSchema GetSchema()

        {

            return null;

        }



        /// <summary>
        /// Returns null for an empty name or for a name not in the table. The second null check
        /// inside the lock stops two threads that both saw null from building the table twice.
        /// </summary>
        private static Type GetType(string fullName)

        {

            if (string.IsNullOrEmpty(fullName))

            {

                return null;

            }



            if (typeList == null)

            {

                lock (typeListMutex)

                {

                    if (typeList == null)

                    {

                        var iDeviceConfigType = typeof(IDeviceConfig);

                        typeList = new Dictionary<string, Type>();

                        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())

                        {

                            // GetTypes throws if any type of an assembly cannot be loaded; the
                            // types that did load are still scanned.
                            Type[] types;
                            try
                            {
                                types = assembly.GetTypes();
                            }
                            catch (System.Reflection.ReflectionTypeLoadException ex)
                            {
                                types = ex.Types.Where(t => t != null).ToArray();
                            }
                            foreach (var sub in types.Where(x => iDeviceConfigType.IsAssignableFrom(x)))

                            {

                                // An alias shares its type's entry, so a type A.Cfg with an alias
                                // Old.Cfg is found under either name. When a name appears twice,
                                // the type indexed last wins.
                                typeList[sub.FullName] = sub;

                                foreach (var attr in sub.GetCustomAttributes(true).OfType<CommonDeviceInterface.Device.ConfigAliasAttribute>())

                                {

                                    typeList[attr.FullName] = sub;

                                }

                            }

                        }

                    }

                }

            }



            if (typeList.ContainsKey(fullName))

            {

                return typeList[fullName];

            }



            return null;

        }



        public void ReadXml(XmlReader reader)

        {

            // The attribute and the empty-element flag must be read before ReadStartElement moves
            // past the wrapper start tag. That tag must be named DeviceConfigWrapper, which is the
            // element name XmlSerializer writes by default for LibraryConfigItem's property of
            // that name.
            var fullname = reader.GetAttribute("FullName");

            var isEmptyElement = reader.IsEmptyElement;



            reader.ReadStartElement(nameof(DeviceConfigWrapper));

            var configType = GetType(fullname);

            if (configType != null)

            {

                // A failed deserialization is logged and leaves Config unchanged instead of
                // aborting the surrounding load.
                try

                {

                    this.Config = (IDeviceConfig)new XmlSerializer(configType).Deserialize(reader);

                }

                catch (Exception ex)

                {

                    logger.Error("Error while reading Config for Project File", ex);

                }

            }



            // With an unknown or missing type name, the inner content is skipped node by node so
            // that the closing tag can still be consumed.
            if (configType == null && !isEmptyElement)
            {
                while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
                {
                    reader.Skip();
                }
            }

            if (!isEmptyElement)

            {

                reader.ReadEndElement();

            }

        }



        public void WriteXml(XmlWriter writer)

        {

            // A null Config produces an empty element with no FullName, which ReadXml reads back
            // as no config.
            if (this.Config != null)

            {

                writer.WriteAttributeString("FullName", this.Config.GetType().FullName);

                new XmlSerializer(this.Config.GetType()).Serialize(writer, this.Config);

            }

        }

    }

}
