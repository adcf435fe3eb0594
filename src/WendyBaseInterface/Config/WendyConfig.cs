/*
 * Configuration with a single container. Its XML form is a Date attribute plus the container bytes
 * as Base64 element text, and empty text stands for a null container in both directions.
 * ContentEquals matches only another WendyConfig. NeedsMaintenance judges the config from status
 * metadata pulled out of the container.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using GenericUIModule.WidgetDescription;
using System;
using System.Linq;
using System.Text;
using WendyBaseInterface.StatusParser;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Globalization;
using CommonServiceLocator;

namespace WendyBaseInterface.Config {
   public class WendyConfig : AbstractWendyConfig {
      /// <summary>
      /// Returns false for null or for any other config type, including relay configurations.
      /// </summary>
      public override bool ContentEquals(IDeviceConfig config) {
         if (config != null && config is WendyConfig) {
            AtgContainer otherContainer = ((WendyConfig)(config)).ConfigContainer;
            AtgContainer myContainer = this.ConfigContainer;
            return ContainerAreEqual(otherContainer, myContainer);
         }
         return false;
      }
      public override XmlSchema GetSchema() {
         return null;
      }
      public override void ReadXml(XmlReader reader) {
         // The Date attribute must be exactly 14 digits in yyyyMMddHHmmss and is taken as UTC. It
         // is assigned before the container is read, so it is written into the container held at
         // that moment, which the lines below then replace.
         DateTime dt = DateTime.ParseExact(reader.GetAttribute("Date"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToUniversalTime();

         this.LastChangeDate = dt;

         reader.ReadStartElement();
         // Empty element text decodes to zero bytes, which leaves ConfigContainer null instead of
         // parsing an empty container.
         var configBytes = Convert.FromBase64String(reader.ReadContentAsString());
         if (configBytes.Length == 0) {
            this.ConfigContainer = null;
         } else {
            this.ConfigContainer = AtgContainer.FromBytes(configBytes);


         }
         reader.ReadEndElement();
      }

      public override void WriteXml(XmlWriter writer) {
         byte[] configBytesAsString = new byte[0];
         if (this.ConfigContainer != null) {
            configBytesAsString = this.ConfigContainer.GetBytes();
         }
         // No wrapper element is written here, because XmlSerializer writes it around
         // IXmlSerializable content. The date uses the same 14-digit UTC format that ReadXml
         // parses.
         writer.WriteAttributeString("Date", this.LastChangeDate.ToUniversalTime().ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
         string base64BytesContainer = Convert.ToBase64String(configBytesAsString);
         writer.WriteString(base64BytesContainer);
      }

      /// <summary>
      /// Returns true when a used component is obsolete and not custom, or when a channel has a
      /// PeakVue unit outside the three acceleration unit keys. A null container returns false.
      /// </summary>
      public override bool NeedsMaintenance {
         get {
            if (this.ConfigContainer != null) {

               BsonDocument statusMetaData = MetaDataHelper.GetStatusMetaData(ConfigContainer);

               var usedComponents = statusMetaData.GetElement(UIMetaDataPaths.UsedComponents) as BsonNode;

               if (usedComponents != null) {
                  try {

                     // Each element name must parse as a Guid. The first bad name ends the
                     // component check silently, and evaluation moves on to the unit check.
                     foreach (var componentGuid in usedComponents.Elements.Select(x => Guid.Parse(x.ElementName))) {
                        if (this.componentsDatabase.IsObsolete(componentGuid) && !this.componentsDatabase.IsCustomComponent(componentGuid)) {
                           return true;
                        }
                     }
                  } catch {
                     //nothing to do
                  }
               }


               var dataNode = statusMetaData.GetElement("Data");

               var unitPath = "";

               // Checks channels 1 to 4. For example, i = 2 reads
               // "Data.Channel2.Analysis.PeakVue.Value.U", and a missing value falls back to 0,
               // which is skipped.
               for (int i = 1; i <= 4; i++) {
                  unitPath = "Data.Channel" + i.ToString() + ".Analysis.PeakVue.Value.U";

                  var unit = statusMetaData.GetElementValueOrFallback(unitPath, (ushort)0);
                  if (unit > 0) {
                     string key = this.i18nManager.GetUnitKey(unit);
                     if (!"unit_gravity".Equals(key) && !"unit_meter_per_second_squared".Equals(key) && !"unit_millimeter_per_second_squared".Equals(key)) {
                        return true;
                     }
                  }
               }

            }

            return false;
         }
      }
   }
}
