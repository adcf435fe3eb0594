/*
 * Builds the status tree shown for a service from BSON metadata. A configured
 * AbstractServiceConfig contributes its container's metadata plus a standard header with change
 * date, author and assembly version. Anything else gets a bare header and an unconfigured
 * notification. Callers can append their own elements before parsing.
 */
using BsonParser;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Properties;
using DeviceUtilityConfigureModule.Helper;
using GenericUIModule.ViewModels;
using System;
using WendyBaseInterface.Config;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.Services
{
    public static class UpdateConfigStateHelper
    {
        public static AbstractStatusElement GenerateUpdatedStatus(string serviceName, IDeviceConfig config, Action<BsonDocument> writeAdditionalBsonElements = null, bool hasProfileModeText = false)
        {
            // With profile-mode text, "-" is passed as the header's additional text; otherwise
            // null.
            string additional = hasProfileModeText ? "-" : null;

            var parser = new WendyStatusParser();
            // A config of any other type is handled like an unconfigured one.
            if (config is AbstractServiceConfig svcCfg && !svcCfg.IsUnconfigured)
            {
                BsonDocument bsonDocument = WendyProfileModule.ProfileHelper.GetStatusMetaData(svcCfg.ConfigContainer);
                ServiceMetadataHelper.WriteStandardServiceHeader(bsonDocument, serviceName, additional, svcCfg.LastChangeDate, svcCfg.LastChangeBy, new MyAssemblyInfo().InformationalVersion, emptyConfigState: true, prefix: "");

                if (writeAdditionalBsonElements != null)
                    writeAdditionalBsonElements.Invoke(bsonDocument);

                return parser.GetStatusTree("root", bsonDocument.Elements);
            }

            var bson = new BsonDocument();
            ServiceMetadataHelper.WriteStandardServiceHeader(bson, serviceName, additional, null, null, null, emptyConfigState: true, prefix: "");
            // Marks state 1 of the Configuration notification as set and gives it the
            // msgUnconfiguredService text key.
            bson.SetElement(string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1) + ".C", value: true);
            bson.SetElement(string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", value: "msgUnconfiguredService");

            if (writeAdditionalBsonElements != null)
                writeAdditionalBsonElements.Invoke(bson);

            return parser.GetStatusTree("root", bson.Elements);
        }
    }
}
