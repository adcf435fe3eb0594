/*
 * Relay card configuration holding a config container and a separate meta container. In XML it is
 * a Date attribute followed by Config and Meta child elements, each carrying Base64 container
 * bytes, where empty text means null. Two relay configurations are equal only when both container
 * pairs match, and NeedsMaintenance is always false.
 */
using System;
using System.Text;
using CommonDeviceInterface.Device;
using DravaRia.AtgCommunication;
using System.Xml.Serialization;
using CommonDeviceInterfaces.Device;
using System.Xml.Schema;
using System.Xml;
using System.Globalization;

namespace WendyBaseInterface.Config {
   [ConfigAliasAttribute("JalbeVex.WendyRelayConfig")]
   public class WendyRelayConfig : AbstractWendyConfig {

      private AtgContainer _metaContainer = new AtgContainer();

      public AtgContainer MetaContainer {
         get { return _metaContainer; }
         set {
            _metaContainer = value;
         }
      }

      /// <summary>
      /// Both comparisons are always run; the result is true only when the config and meta
      /// containers both match.
      /// </summary>
      public override bool ContentEquals(IDeviceConfig config) {
         if (config != null && config is WendyRelayConfig) {
            AtgContainer otherContainer = ((WendyRelayConfig)(config)).ConfigContainer;
            AtgContainer myContainer = this.ConfigContainer;

            AtgContainer otherMetaContainer = ((WendyRelayConfig)(config)).MetaContainer;
            AtgContainer myMetaContainer = this.MetaContainer;

            bool retValConfig = ContainerAreEqual(otherContainer, myContainer);
            bool retValMeta = ContainerAreEqual(otherMetaContainer, myMetaContainer);

            return retValConfig && retValMeta;
         }
         return false;
      }

      public override XmlSchema GetSchema() {
         return null;
      }

      /// <summary>
      /// Config must come before Meta, matching WriteXml. ReadStartElement with a name throws if
      /// the element at that position has another name. Both payloads are decoded before either
      /// container is assigned.
      /// </summary>
      public override void ReadXml(XmlReader reader) {

         this.LastChangeDate = DateTime.ParseExact(reader.GetAttribute("Date"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToUniversalTime();
         reader.ReadStartElement();
         
            reader.ReadStartElement("Config");
               var configBytes = Convert.FromBase64String(reader.ReadContentAsString());
            reader.ReadEndElement();
          
            reader.ReadStartElement("Meta");
               var metaBytes = Convert.FromBase64String(reader.ReadContentAsString());
            reader.ReadEndElement();
            

            if (configBytes.Length == 0) {
               this.ConfigContainer = null;
            } else {
               this.ConfigContainer = AtgContainer.FromBytes(configBytes);
            }

            if (metaBytes.Length == 0) {
               this.MetaContainer = null;
            } else {
               this.MetaContainer = AtgContainer.FromBytes(metaBytes);
            }
         reader.ReadEndElement();
      }

      /// <summary>
      /// Null containers are written as empty element text, which ReadXml turns back into null.
      /// </summary>
      public override void WriteXml(XmlWriter writer) {
         byte[] configBytesAsString = new byte[0];
         byte[] metaBytesAsString = new byte[0];

         if (this.ConfigContainer != null) {
            configBytesAsString = this.ConfigContainer.GetBytes();
         }

         if (this.MetaContainer != null) {
            metaBytesAsString = this.MetaContainer.GetBytes();
         }

         writer.WriteAttributeString("Date", this.LastChangeDate.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
         string configstring = Convert.ToBase64String(configBytesAsString);
         string metaString = Convert.ToBase64String(metaBytesAsString);

         writer.WriteStartElement("Config");
         writer.WriteString(configstring);
         writer.WriteEndElement();

         writer.WriteStartElement("Meta");
         writer.WriteString(metaString);
         writer.WriteEndElement();
      }

      /// <summary>
      /// Relay configurations never report a maintenance need.
      /// </summary>
      public override bool NeedsMaintenance {
         get {
            return false;
         }
      }
   }
}
