using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;

using log4net;

namespace DeviceUtilityConfigureModule
{
    /// <summary>
    /// Opens configs as profiles and moves them to other devices, with every profile factory and
    /// transfer definition that is exported.
    /// </summary>
    [Export(typeof(IConfigProfileManager))]
    public class ConfigProfileManager : IConfigProfileManager
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [Import]
        private IEnumerable<AbstractConfigProfileFactory> _profileFactories;

        [Import]
        private IEnumerable<ITransferDefinition> _transferDefinitions;

        /// <summary>
        /// The factories are asked from the highest ProfileVersionPriority down; the first profile
        /// one of them builds is taken. A config that no factory takes gives an
        /// UnknownConfigProfile, no config gives null. A factory that fails on a config it takes
        /// (a corrupted config) throws on to the caller.
        /// </summary>
        public AbstractConfigProfile CreateProfileFromConfig(IDeviceConfig config)
        {
            if (config == null)
            {
                return null;
            }

            foreach (var factory in _profileFactories.OrderByDescending(x => x.ProfileVersionPriority))
            {
                var profile = factory.CreateFromConfig(config);

                if (profile != null)
                {
                    return profile;
                }
            }

            Log.WarnFormat("No profile factory takes the config of type {0}", config.GetType().Name);
            return new UnknownConfigProfile();
        }

        /// <summary>
        /// True when a factory that supports the device builds a profile from the config. A factory
        /// that fails on the config counts as not taking it.
        /// </summary>
        public bool DevicenIsCompatibleToConfig(IDeviceConfig config, IDevice device)
        {
            if (config == null)
            {
                return false;
            }

            foreach (var factory in _profileFactories.Where(x => x.SupportsDevice(device)))
            {
                try
                {
                    using (var profile = factory.CreateFromConfig(config))
                    {
                        if (profile != null)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn("Profile factory " + factory.GetType().Name + " failed on the config", ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the config as its profile and hands it to the transfer definition with the highest
        /// Priority that takes that profile and the device. Null when the config has no known
        /// profile, no definition fits or the transfer fails; callers check the result with
        /// AcceptsConfig.
        /// </summary>
        public IDeviceConfig Transfer(IDeviceConfig configContainer, IDevice device)
        {
            if (configContainer == null || device == null)
            {
                return null;
            }

            try
            {
                var source = CreateProfileFromConfig(configContainer);

                if (source is UnknownConfigProfile)
                {
                    return null;
                }

                var definition = _transferDefinitions
                                 .Where(x => x.SupportsSourceProfile(source) && x.SupportsDeviceTarget(device))
                                 .OrderByDescending(x => x.Priority)
                                 .FirstOrDefault();

                if (definition == null)
                {
                    Log.InfoFormat("No transfer of profile {0} to device {1}", source.GetType().Name, device.GetType().Name);
                    return null;
                }

                return definition.Transfer(device, source);
            }
            catch (Exception ex)
            {
                Log.Error("Transfer of the config to " + device.DisplayName + " failed", ex);
                return null;
            }
        }
    }
}
