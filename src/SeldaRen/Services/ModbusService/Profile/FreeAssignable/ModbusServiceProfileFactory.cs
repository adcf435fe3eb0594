/*
 * Exported under its own type and as an abstract profile factory, so the descriptor can import it
 * directly. It recognizes free-assignable Modbus configs by the profile name and version stored in
 * their BSON, then builds a profile and loads the config into it. Only devices of type
 * ModbusServiceImplExt that allow full-range Modbus are supported.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;

namespace SeldaRen.Services.ModbusService.Profile.FreeAssignable
{
    [Export(typeof(ModbusServiceProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class ModbusServiceProfileFactory : AbstractSimpleConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 1;

        public ModbusServiceProfileFactory() : base("SeldaRen", "lblModbusService")
        {
        }

        public override string ProfileName4Remoting => "Modbus Free Assignable Profile";

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            if (config is AbstractServiceConfig serviceConfig)
            {
                // A missing field falls back to an empty string, which matches no accepted name or
                // version, so the method returns null.
                string profileName = serviceConfig.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "");
                string profileVersion = serviceConfig.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "");
                // Both 0.0 and 0.1 are accepted; any other version or name is rejected.
                if (profileName == ModbusServiceProfile.ModbusProfileName && (profileVersion == ModbusServiceProfile.PROFILE_VERSION_0_0 || profileVersion == ModbusServiceProfile.PROFILE_VERSION_0_1))
                {
                    ModbusServiceProfile profile = new ModbusServiceProfile();
                    profile.ReadFromContainer(serviceConfig);
                    return profile;
                }
            }

            // Also reached for configs that are not AbstractServiceConfig.
            return null;
        }

        public override bool SupportsDevice(IDevice device)
        {
            if (device is ModbusServiceImplExt modbusServimplExt)
            {
                // A matching device type alone is not enough; it must also allow full-range
                // Modbus.
                return modbusServimplExt.AllowFullRangeModbus;
            }

            return false;
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new ModbusServiceProfile();
        }
    }
}
