/*
 * Builds Modbus service profiles for the configuration system, which finds this factory through
 * MEF under both its own type and the abstract factory type. CreateFromConfig rebuilds a profile
 * from a stored service config only when the profile name matches and the version is one of the
 * two known ones. In every other case it returns null. CreateNew returns a new, unfilled profile.
 */
using CommonDeviceInterface.Profile;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;

namespace SeldaRen.Services.ModbusService.Profile.Standard
{
  [Export(typeof(ModbusServiceProfileFactory))]
  [Export(typeof(AbstractConfigProfileFactory))]
  public class ModbusServiceProfileFactory : AbstractSimpleConfigProfileFactory
  {
    public override uint ProfileVersionPriority { get { return 1; } }

    public ModbusServiceProfileFactory()
      : base("SeldaRen", "lblModbusService")
    {
    }

    public override string ProfileName4Remoting
    {
      get
      {
        return $"Modbus Service Profile";
      }
    }

    public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
    {
      if (config is AbstractServiceConfig svrConfig)
      {
        // A missing name or version element is read as an empty string instead of throwing.
        string profile = svrConfig.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Name", "");
        if (profile == ModbusServiceProfile.ModbusProfileName)
        {
          string version = svrConfig.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Version", "");
          if ((version == ModbusServiceProfile.PROFILE_VERSION_0_0) || (version == ModbusServiceProfile.PROFILE_VERSION_0_1))
          {
            ModbusServiceProfile profile2 = new ModbusServiceProfile();
            // The profile fills itself from the whole service config, not just from the info
            // elements checked above.
            profile2.ReadFromContainer(svrConfig);
            return profile2;
          }
        }
      }

      return null;
    }

    public override bool SupportsDevice(IDevice device)
    {
      // Only the Modbus service implementation itself is supported.
      return device is ModbusServiceImpl;
    }

    public override AbstractConfigProfile CreateNew()
    {
      return new ModbusServiceProfile();
    }
  }
}
