/*
 * Exported through MEF under both AbstractConfigProfileFactory and
 * AbstractSimpleConfigProfileFactory, it makes SNTP service profiles, either fresh or from a
 * stored config. A profile is rebuilt only when the config carries the exact profile name and
 * version that SNTPServiceProfile writes.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using System.ComponentModel.Composition;
using WendyBaseInterface.Config;

namespace SeldaRen.Services.SNTPService.Profile
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    public class SNTPServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority
        {
            get
            {
                return 1;
            }
        }

        public SNTPServiceProfileFactory() : base("SeldaRen", "lblSNTPClient")
        {
        }

        public override string ProfileName4Remoting
        {
            get
            {
                return "SNTP Service Profile";
            }
        }
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            SNTPServiceProfile profile = null;
            AbstractServiceConfig sc = config as AbstractServiceConfig;
            // Missing name or version fall back to an empty string, which fails the comparison, so
            // configs from other or older profiles return null.
            if (sc == null || sc.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "") != SNTPServiceProfile.PROFILE_NAME || sc.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "") != SNTPServiceProfile.PROFILE_VERSION_0_0)
            {
                return null;
            }

            if (sc != null )
            {
                profile = new SNTPServiceProfile();
                // Loading also clears the new profile's local change flag.
                profile.ReadFromContainer(sc);
            }
            return profile;
        }

        
        public override bool SupportsDevice(IDevice device)
        {
            // Support is decided only by the device's runtime type.
            return device is SNTPServiceImpl;
        }
        public override AbstractConfigProfile CreateNew()
        {
            return new SNTPServiceProfile();
        }
    }
}
