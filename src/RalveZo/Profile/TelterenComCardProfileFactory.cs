/*
 * Exports, through MEF under two factory base types, a configuration-profile factory for devices
 * of the TelterenComCard type. It creates empty TelterenComCardProProfile instances and rebuilds
 * one from a stored service configuration whose BSON carries the expected profile name and
 * version.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;

namespace RalveZo.Profile
{
  [Export(typeof(AbstractConfigProfileFactory))]
  [Export(typeof(AbstractSimpleConfigProfileFactory))]
  public class TelterenComCardProfileFactory : AbstractSimpleConfigProfileFactory
  {
    /// <summary>
    ///  We have to overpower the generic ComCardProProfile
    /// </summary>
    public override UInt32 ProfileVersionPriority { get { return 10u; } }
    public TelterenComCardProfileFactory()
      : base("RalveZo", "lblComCardProConfig")
    {
    }

    public override string ProfileName4Remoting { get { return "ComCardPro Configuration"; } }

    public override bool SupportsDevice(IDevice device)
    {
      // A null device passes a null device type into the comparison rather than throwing here.
      return new GarnoTor.TelterenComCardDeviceType().DeviceTypeEqual(device?.DeviceType);
    }

    public override AbstractConfigProfile CreateNew()
    {
      return new TelterenComCardProProfile();
    }

    public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
    {
      // Configurations that are not AbstractServiceConfig skip the name and version check and end
      // in the null return.
      var wendyConfig = config as AbstractServiceConfig;
      if (wendyConfig != null)
      {
        var container = wendyConfig.ConfigContainer;
        // Only stored configurations named "TelterenComCardProProfile" with version "0.0" are
        // recreated; a missing entry reads as "error" and fails the match.
        if (wendyConfig.ConfigBson.GetElementValueOrFallback("Profile.Name", "error") == "TelterenComCardProProfile" &&
            wendyConfig.ConfigBson.GetElementValueOrFallback("Profile.Version", "error") == "0.0")
        {
          var profile = new TelterenComCardProProfile();
          // The profile reads its settings from the whole service config once the name and version
          // have matched.
          profile.ReadFromContainer(wendyConfig);
          return profile;
        }
      }
      // Null tells the caller this factory cannot rebuild a profile from the given config.
      return null;
    }
  }
}
