/*
 * Creates WendyComCardProfile instances for the profile framework, which discovers it through two
 * MEF exports. It can return an empty profile or one loaded from a device configuration. It claims
 * only devices whose type matches WendyComCardDeviceType.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyProfileModule;

namespace IxveRa.Profile
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    public class WendyComCardProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority
        {
            get { return 1; }
        }
        public WendyComCardProfileFactory()
            : base("IxveRa", "lblComCardConfig")
        {
        }

        public override string ProfileName4Remoting => "ComCard Configuration";

        public override bool SupportsDevice(IDevice device)
        {
            // A null device passes a null type, and the answer is left to DeviceTypeEqual.
            return new WendyComCardDeviceType().DeviceTypeEqual(device?.DeviceType);
        }
        public override AbstractConfigProfile CreateNew()
        {
            return new WendyComCardProfile();
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Configurations that are not AbstractServiceConfig fall through and yield null.
            AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;
            WendyComCardProfile profile = null;

            if (serviceConfig != null)
            {
                AtgContainer container = serviceConfig.ConfigContainer;

                // Check if profile is supported
                var profileName = serviceConfig.ConfigBson.GetElementValueOrFallback<string>("Profile.Name", "error");
                var profileVersion = serviceConfig.ConfigBson.GetElementValueOrFallback<string>("Profile.Version", "error");
                // Only name "WendyComCardProfile" with version "0.0" is loaded. A missing element
                // reads as "error" and fails the match, so the method returns null rather than
                // throwing.
                if (profileName == "WendyComCardProfile" && profileVersion == "0.0")
                {
                    profile = new WendyComCardProfile();
                    // The profile reads from the whole service configuration, not from the
                    // container fetched above.
                    profile.ReadFromContainer(serviceConfig);
                }
            }
            return profile;
        }
    }
}
