/*
 * Exported through MEF under both profile factory base types, it offers the web server profile for
 * WebServerServiceImpl devices and rebuilds that profile from stored configurations.
 */
using System.ComponentModel.Composition;
using BsonParser;
using CommonDeviceInterface.Profile;
using WendyBaseInterface.Config;
using CommonDeviceInterfaces.Device;

namespace SyvaTec.Services.WebServerService.Profile
{
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class WebServerServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 10;
        public override string ProfileName4Remoting => "Telteren WebServer Service Profile";

        public WebServerServiceProfileFactory()
            : base("SyvaTec", "lblWebServer")
        { }

        public override bool SupportsDevice(IDevice device)
        {
            return device is WebServerServiceImpl;
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new WebServerServiceProfile();
        }

        /// <summary>
        /// Unlike the profile's own read, a missing name or version falls back to an empty string
        /// and gives null instead of an exception; only a matching config is read, so
        /// ReadFromContainer's checks then pass.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            var serviceConfig = config as AbstractServiceConfig;
            if (serviceConfig != null
                && serviceConfig.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "") == WebServerServiceProfile.PROFILE_NAME
                && serviceConfig.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "") == WebServerServiceProfile.PROFILE_VERSION_0_0)
            {
                var profile = new WebServerServiceProfile();
                profile.ReadFromContainer(config);
                return profile;
            }

            return null;
        }
    }
}
