/*
 * Exported through MEF as a config profile factory for devices of the Dixon com card type. It
 * makes empty DixonComCardProfile instances, or reads one from a service config whose stored
 * profile name and version equal the profile's constants. The version priority 3 and the remoting
 * name are fixed values handed to the shared factory base.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using WendyBaseInterface.Config;

namespace ValdeVia.Profile
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    public class DixonComCardProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 3;

        public DixonComCardProfileFactory()
            : base(ValdeVia.ModuleKey, "lblComCardConfig")
        {
        }

        public override string ProfileName4Remoting => "ComCard Configuration";

        public override bool SupportsDevice(IDevice device)
        {
            // Matches by device type, comparing against a fresh DixonComCardDeviceType rather than
            // a stored instance.
            return new DixonComCardDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new DixonComCardProfile();
        }

        /// <summary>
        /// Returns null for a config that is not a service config or names another profile or
        /// version.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            var serviceConfig = config as AbstractServiceConfig;
            // The fallback "error" makes a missing name or version fail the comparison, so such a
            // config yields null.
            if (serviceConfig != null
                && serviceConfig.ConfigBson.GetElementValueOrFallback<string>("Profile.Name", "error") == DixonComCardProfile.DIXON_PROFILE_NAME
                && serviceConfig.ConfigBson.GetElementValueOrFallback<string>("Profile.Version", "error") == DixonComCardProfile.DIXON_PROFILE_VERSION)
            {
                var profile = new DixonComCardProfile();
                // The profile is filled from the whole service config, not only its container.
                profile.ReadFromContainer(serviceConfig);
                return profile;
            }
            return null;
        }
    }
}
