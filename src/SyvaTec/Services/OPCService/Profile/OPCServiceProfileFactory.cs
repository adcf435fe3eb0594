/*
 * Exported through MEF under two factory base types; it creates OPCServiceProfile instances either
 * with defaults or from a stored service config. A config is accepted only if it is an
 * AbstractServiceConfig whose stored profile name and version equal the profile's constants;
 * otherwise the factory returns null.
 */
using System;
using System.ComponentModel.Composition;
using DravaRia;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;

namespace SyvaTec.Services.OPCService.Profile
{
	[Export(typeof(AbstractSimpleConfigProfileFactory))]
	[Export(typeof(AbstractConfigProfileFactory))]
	public class OPCServiceProfileFactory : AbstractSimpleConfigProfileFactory
  {
		public override uint ProfileVersionPriority => 10;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public OPCServiceProfileFactory() : base("SyvaTec", "lblOPCService")
		{
		}

		/// <inheritdoc />
		public override string ProfileName4Remoting => "Telteren OPC Service Profile";

		/// <inheritdoc />
		public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
		{
			OPCServiceProfile profile = null;

			// check correct metadata
			AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;
			if (serviceConfig == null)
			{
				return null;
			}

			// A missing key falls back to "", which never equals PROFILE_NAME, so configs without
			// metadata return null here instead of causing the exception ReadFromContainer would
			// throw.
			if (serviceConfig.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "") != OPCServiceProfile.PROFILE_NAME)
			{
				return null;
			}

			if (serviceConfig.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "") != OPCServiceProfile.PROFILE_VERSION_0_0)
			{
				return null;
			}

			// create and initialize
			if (serviceConfig != null)
			{
				// ReadFromContainer checks the same metadata again; the checks above have already
				// made sure that check passes.
				profile = new OPCServiceProfile();
				profile.ReadFromContainer(serviceConfig);
			}

			return profile;
		}

		/// <inheritdoc />
		public override bool SupportsDevice(IDevice device)
		{
			// Supported devices are decided purely by the runtime type OPCServiceImpl.
			return device is OPCServiceImpl;
		}

		/// <summary>
		/// Create default initially configured <see cref="OPCServiceProfile"/>.
		/// </summary>
		/// <returns>The <see cref="OPCServiceProfile"/>.</returns>
		public override AbstractConfigProfile CreateNew()
		{
			return new OPCServiceProfile();
		}
	}
}
