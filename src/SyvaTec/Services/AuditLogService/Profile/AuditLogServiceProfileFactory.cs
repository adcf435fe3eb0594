/*
 * Creates audit-log profiles and is exported under both factory contracts. It builds a profile
 * from a service config only when the config's stored name and version match the profile
 * constants, and it claims only AuditLogServiceImpl devices.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using System.ComponentModel.Composition;
using WendyBaseInterface.Config;

namespace SyvaTec.Services.AuditLogService.Profile
{
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class AuditLogServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public AuditLogServiceProfileFactory() : base("SyvaTec", "lblAuditLog") { }

        public override uint ProfileVersionPriority => 10;

        public override string ProfileName4Remoting => "Telteren Audit Log Profile";

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            if (config is AbstractServiceConfig c)
            {
                // Missing keys fall back to the empty string, which never matches, so a config
                // without metadata is refused with null instead of an exception.
                string name = c.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Name", "");
                string version = c.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Version", "");

                if (name == AuditLogServiceProfile.PROFILE_NAME && version == AuditLogServiceProfile.PROFILE_VERSION_0_0)
                {
                    AuditLogServiceProfile result = new AuditLogServiceProfile();
                    // The name and version were already checked here, so the metadata check inside
                    // ReadFromContainer passes.
                    result.ReadFromContainer(c);
                    return result;
                }
            }

            return null;
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new AuditLogServiceProfile();
        }

        public override bool SupportsDevice(IDevice device)
        {
            return device is AuditLogServiceImpl;
        }
    }
}
