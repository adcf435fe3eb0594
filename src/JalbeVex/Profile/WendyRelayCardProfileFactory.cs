/*
 * Builds relay-card profiles for a MEF host from Wendy device configurations. CreateFromConfig
 * builds a profile only when the config's BasisInfo block names this profile with its exact
 * version. Otherwise it returns null. CreateNew gives an unpopulated profile.
 */
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;
using WendyBaseInterface.Config;

namespace JalbeVex.Profile
{
	/// <summary>
	/// Exported under both factory contracts, so imports of either base type can discover it.
	/// </summary>
	[Export(typeof(AbstractSimpleConfigProfileFactory))]
	[Export(typeof(AbstractConfigProfileFactory))]
	public class WendyRelayCardProfileFactory : AbstractSimpleConfigProfileFactory
	{
		public override uint ProfileVersionPriority => 1u;

		public WendyRelayCardProfileFactory()
			: base("JalbeVex", "lblRelayCardProfile")
		{
		}

		public override string ProfileName4Remoting => "Relay Profile";

		public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
		{
			WendyRelayCardProfile wendyRelayCardProfile = null;
			if (config is AbstractWendyConfig abstractWendyConfig)
			{
				BasisInfo block = abstractWendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
				// Existence checks come before each GetValue. A config for another profile, or
				// another version of this one, leaves the result null.
				if (block != null && block.PathExist("Profile.Name") && block.PathExist("Profile.Version") && block.GetValue<string>("Profile.Name") == WendyRelayCardProfile.PROFILE_NAME && block.GetValue<string>("Profile.Version") == WendyRelayCardProfile.PROFILE_VERSION)
				{
					wendyRelayCardProfile = new WendyRelayCardProfile();
					wendyRelayCardProfile.ReadFromContainer(abstractWendyConfig);
				}
			}
			return wendyRelayCardProfile;
		}

		public override bool SupportsDevice(IDevice device)
		{
			// A null device passes a null device type to DeviceTypeEqual.
			return new WendyRelayCardDeviceType().DeviceTypeEqual(device?.DeviceType);
		}

		public override AbstractConfigProfile CreateNew()
		{
			return new WendyRelayCardProfile();
		}
	}
}
