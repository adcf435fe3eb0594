using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using System.ComponentModel.Composition;
using WendyBaseInterface.Config;

namespace SeldaRen.Services.SnapshotService.Profile
{
    /// <summary>
    /// Factory of the snapshot service profile with its collection tasks; exported under both
    /// factory types so MEF consumers of either contract find it.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    public class SnapshotServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public SnapshotServiceProfileFactory() : base("SeldaRen", "lblSnapshotService")
        {
        }

        public override uint ProfileVersionPriority => 1;

        public override string ProfileName4Remoting => "Snapshot Service Profile";

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Only a service config that names this profile and version is taken.
            AbstractServiceConfig sc = config as AbstractServiceConfig;
            if (sc == null || sc.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "") != SnapshotServiceProfile.PROFILE_NAME || sc.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "") != SnapshotServiceProfile.PROFILE_VERSION_0_0)
            {
                return null;
            }

            var profile = new SnapshotServiceProfile();
            profile.ReadFromContainer(sc);
            return profile;
        }

        public override bool SupportsDevice(IDevice device)
        {
            return device is SnapshotServiceImpl;
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new SnapshotServiceProfile();
        }
    }
}
