/*
 * Exports, through MEF under both factory base types, the factory that builds SNTPServiceProfile
 * instances. CreateFromConfig returns null unless the config is an AbstractServiceConfig whose
 * stored profile name and version equal the profile's constants, so configs of other types or
 * profiles get null instead of an exception. A matching config is loaded through
 * ReadFromContainer. SupportsDevice accepts only SNTPServiceImpl devices.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;

namespace SyvaTec.Services.SNTPService.Profile
{
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class SNTPServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority
        {
            get
            {
                return 10;
            }
        }

        public SNTPServiceProfileFactory()
            : base("SyvaTec", "lblSNTPClient")
        {
        }

        public override string ProfileName4Remoting
        {
            get { return "Telteren SNTP Service Profile"; }
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            SNTPServiceProfile profile = null;
            {
                var jobConfig = config as AbstractServiceConfig;
                if (jobConfig == null)
                {
                    return null;
                }
                // Missing entries fall back to "", which never matches, so configs that were never
                // stamped also return null.
                var profileName = jobConfig.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Name", "");
                var profileVersion = jobConfig.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Version", "");

                if (profileName != SNTPServiceProfile.PROFILE_NAME || profileVersion != SNTPServiceProfile.PROFILE_VERSION_0_0)
                {
                    return null;
                }
            }

            // This check always holds here, because the block above already returned for every
            // other type.
            if (config is AbstractServiceConfig)
            {
                profile = new SNTPServiceProfile();
                profile.ReadFromContainer(config as AbstractServiceConfig);
            }

            return profile;
        }

        public override bool SupportsDevice(CommonDeviceInterfaces.Device.IDevice device)
        {
            return device is SNTPServiceImpl;
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new SNTPServiceProfile();
        }
    }
}
