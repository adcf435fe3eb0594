using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using VelneriaBaseInterface;
using System.ComponentModel.Composition;
using WendyBaseInterface.Config;

namespace TalraRa.Profile
{
    /// <summary>
    /// Exported under both factory types so either import finds it.
    /// </summary>
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class VelneriaRelayCardProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 4U;

        public VelneriaRelayCardProfileFactory()
          : base("TalraRa", "lblRelayCardProfile")
        {
        }

        public override string ProfileName4Remoting => "Relay Profile";

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            VelneriaRelayCardProfile relayCardProfile1 = (VelneriaRelayCardProfile)null;
            if (config is AbstractWendyConfig abstractWendyConfig)
            {
                BasisInfo block = abstractWendyConfig.ConfigContainer.GetBlock<BasisInfo>((byte)10, (byte)1);
                // Both paths are checked before reading, so a config without profile metadata
                // yields null rather than failing. Name and version must match exactly; any other
                // version string is not rebuilt here.
                if (block != null && block.PathExist("Profile.Name") && block.PathExist("Profile.Version") && block.GetValue<string>("Profile.Name") == "VelneriaRelayCardProfile" && block.GetValue<string>("Profile.Version") == "0.0")
                {
                    VelneriaRelayCardProfile relayCardProfile2 = new VelneriaRelayCardProfile();
                    ((AbstractConfigProfile)relayCardProfile2).ReadFromContainer((IDeviceConfig)abstractWendyConfig);
                    relayCardProfile1 = relayCardProfile2;
                }
            }
            // Returns null for non-Wendy configs, a missing block 10/1, or a name/version
            // mismatch, so callers must handle null.
            return (AbstractConfigProfile)relayCardProfile1;
        }

        /// <summary>
        /// A null device passes a null device type to the comparison.
        /// </summary>
        public override bool SupportsDevice(IDevice device) => ((VelneriaDeviceType)new VelneriaRelayCardDeviceType()).DeviceTypeEqual(device?.DeviceType);

        public override AbstractConfigProfile CreateNew() => (AbstractConfigProfile)new VelneriaRelayCardProfile();
    }
}
