using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;

namespace DeviceUtilityConfigureModule.DeviceUtilityManager
{
    /// <summary>
    /// One entry of a device's config list: its name in the project (or a running-config label),
    /// the config and what kind of config it is.
    /// </summary>
    public class ConfigListItem
    {
        public ConfigListItem(string name, IDeviceConfig config, ConfigTypeEnum configType)
        {
            Name = name;
            Config = config;
            ConfigType = configType;
        }

        public string Name { get; }

        public IDeviceConfig Config { get; }

        public ConfigTypeEnum ConfigType { get; }
    }
}
