/*
 * Builds the status tree for a service's configuration header. For an AbstractServiceConfig it
 * takes the status metadata of its config container, writes the header with the config's last
 * change date and author, and parses the result. For any other config, including null, it writes a
 * header without change data and adds a configuration notification marked as unconfigured before
 * parsing.
 */
using DravaRia.AtgCommunication;

using BsonParser;

using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;

using DeviceUtilityConfigureModule;
using DeviceUtilityConfigureModule.Helper;

using GenericUIModule.ViewModels;

using WendyBaseInterface.Config;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services
{
    public class UpdateConfigStateHelper
    {
        public static AbstractStatusElement GenerateUpdatedStatus(string serviceName, IDeviceConfig config, ConfigStateEnum configState)
        {
            WendyStatusParser parser = new WendyStatusParser();
            if (config is AbstractServiceConfig serviceConfig)
            {
                var instances = WendyProfileModule.ProfileHelper.GetStatusMetaData(serviceConfig.ConfigContainer);
                ServiceMetadataHelper.WriteServiceHeader(instances, serviceName, serviceConfig.LastChangeDate, serviceConfig.LastChangeBy, "");
                return parser.GetStatusTree("root", instances.Elements);
            }
            else
            {

                BsonDocument instances = new BsonDocument();
                ServiceMetadataHelper.WriteServiceHeader(instances, serviceName, null, null, "");
                // With these arguments the key becomes
                // "GUI.Notification.Config.Configuration.State.1.State.C", set to true.
                instances.SetElement(string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1) + ".C", true);
                // This key becomes "GUI.Notification.Config.Configuration.Text.TT", holding the
                // message key msgUnconfiguredService.
                instances.SetElement(string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", "msgUnconfiguredService");
                return parser.GetStatusTree("root", instances.Elements);
            }

        }
    }
}
