/*
 * MEF-exported factory that creates Dixon6 OPC profiles. It makes them either fresh, or from a
 * stored config whose stamped name and version match what Dixon6OPCServiceProfile writes.
 */
using System.ComponentModel.Composition;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;

namespace SeldaRen.Services.OPCService.Dixon6.Profile
{
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Dixon6OPCServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority
        {
            get { return 9; }
        }

        public Dixon6OPCServiceProfileFactory() : base("SeldaRen", "lblOPCService")
        {
        }

        public override string ProfileName4Remoting
        {
            get { return "Dixon6 OPC Service Profile"; }
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
			AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;
            // Returning null means the config is not for this profile; a config stamped with
            // version "1.0" is rejected even with the right name.
            if (serviceConfig == null || 
                serviceConfig.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "") != Dixon6OPCServiceProfile.OPCProfileName || 
                serviceConfig.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "") != "0.0")
            {
                return null;
            }

            Dixon6OPCServiceProfile dixon6OpcServiceProfile = new Dixon6OPCServiceProfile();
			// Reading the config also clears the new profile's own change flag.
			dixon6OpcServiceProfile.ReadFromContainer(serviceConfig);
            
            return dixon6OpcServiceProfile;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // This is an exact type match, so a subclass of Dixon6OPCServiceImpl is not supported.
            return device.GetType() == typeof(Dixon6OPCServiceImpl);
        }

        public override AbstractConfigProfile CreateNew()
        {
            // The returned profile has read no config, so its view models start from their own
            // defaults.
            return new Dixon6OPCServiceProfile();
        }
    }
}
