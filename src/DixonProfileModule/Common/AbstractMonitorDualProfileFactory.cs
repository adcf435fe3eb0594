/*
 * Builds dual-channel monitor profiles from one single-channel part factory per channel, chosen
 * from a list that is filtered once in the constructor and then kept. CreateFromConfig checks the
 * profile name and version in the container's identification block. It then lets
 * GetSingelChannelParts pick a fitting factory for channel 1 and for channel 2, builds the profile
 * and loads it from the same config. CreateNew builds a profile from two caller-chosen factories,
 * and SupportsDevice gates the factory by device type and part-factory support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using WendyProfileModule.Common;
using WendyBaseInterface.Config;
using WendyBaseInterface;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;

namespace DixonProfileModule.Common
{
    public abstract class AbstractMonitorDualProfileFactory : AbstractConfigProfileFactory
    {
        protected abstract IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories);


        public AbstractMonitorDualProfileFactory(IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories)
            : base("TorvoZo", "lblDualChannel")
        {
            // FilterPartFactories is an abstract call made from the base constructor, so an
            // override runs before the derived class's own constructor body and must not rely on
            // fields that body sets.
            AvailablePartFactories = FilterPartFactories(availablePartFactories);
        }

        /// <summary>
        /// Stored as the filter returns it; if that is a deferred query, it is re-run on every
        /// enumeration in GetSingelChannelParts, SupportsDevice and CreateNew.
        /// </summary>
        public IEnumerable<AbstractCommonSingleChannelPartFactory> AvailablePartFactories { get; private set; }

        /// <summary>
        /// Returns null for a config that is not a Galveto config, for one with a different
        /// profile identity, or when no factory fits either channel.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            DixonMonitorDualProfile result = null;
            var galvetoConfig = config as AbstractWendyConfig;
            if (galvetoConfig != null)
            {
                
                var configContainer = galvetoConfig.ConfigContainer;
                // Only the profile name "DixonMonitorDualProfile" with version "0.0" is
                // recognised here.
                var singleProfileParts = GetSingelChannelParts(config,configContainer,DixonMonitorDualProfile.PROFILE_NAME,DixonMonitorDualProfile.PROFILE_VERSION);

                if(singleProfileParts!=null && singleProfileParts.Item1!=null
                                            && singleProfileParts.Item2!=null)
                {
                    result = new DixonMonitorDualProfile(singleProfileParts.Item1,
                                                         singleProfileParts.Item2);
                    // Reading happens only after both factories were matched, so a container that
                    // fails the name, version or fit checks is never read.
                    result.ReadFromContainer(galvetoConfig);

                }
            }

            return result;
        }

        protected Tuple<AbstractCommonSingleChannelPartFactory, AbstractCommonSingleChannelPartFactory> GetSingelChannelParts(IDeviceConfig config,DravaRia.AtgCommunication.AtgContainer configContainer, string profileName, string profileVersion)
        {
            var identificationInfo = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>((byte)10, 1);
            // Both paths are checked for existence before GetValue is called, and any mismatch
            // falls through to the null return.
            if (identificationInfo != null
                        && identificationInfo.PathExist("Profile.Name")
                        && identificationInfo.PathExist("Profile.Version")
                        && identificationInfo.GetValue<string>("Profile.Name") == profileName
                        && identificationInfo.GetValue<string>("Profile.Version") == profileVersion)
            {
                AbstractCommonSingleChannelPartFactory selectedFactoryCh1 = null;
                AbstractCommonSingleChannelPartFactory selectedFactoryCh2 = null;
                // Each channel takes the first factory in list order that fits it, and one factory
                // may serve both; with [A, B], where A fits only channel 2 and B fits both,
                // channel 1 gets B and channel 2 gets A.
                foreach (var item in AvailablePartFactories)
                {
                    if (selectedFactoryCh1 == null && item.FitsToConfig(1, configContainer))
                        selectedFactoryCh1 = item;
                    if (selectedFactoryCh2 == null && item.FitsToConfig(2, configContainer))
                        selectedFactoryCh2 = item;
                }

                if (selectedFactoryCh1 != null && selectedFactoryCh2 != null)
                {
                    return new Tuple<AbstractCommonSingleChannelPartFactory, AbstractCommonSingleChannelPartFactory>(selectedFactoryCh1, selectedFactoryCh2);
                }
            }
            return null;
        }


        public override bool SupportsDevice(IDevice device)
        {
            // The device must be one of the two card types, and at least one part factory must
            // support it. The cast assumes such devices implement IGalvetoDevice.
            if( new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||  new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType))
                return AvailablePartFactories.Any(x=>x.SupportsDevice((IWendyDevice)device));
            return false;
        }

        public virtual AbstractConfigProfile CreateNew(AbstractCommonSingleChannelPartFactory _selectedFactoryCh1, AbstractCommonSingleChannelPartFactory _selectedFactoryCh2)
        {

            // Contains uses the factories' default equality, so only instances from the filtered
            // list are accepted and anything else yields null; unlike CreateFromConfig, nothing is
            // read into the new profile.
            if (_selectedFactoryCh1 != null && _selectedFactoryCh2 != null
                && AvailablePartFactories.Contains(_selectedFactoryCh1)
                && AvailablePartFactories.Contains(_selectedFactoryCh2))
            {
                return new DixonMonitorDualProfile(_selectedFactoryCh1, _selectedFactoryCh2);
            }

            return null;
        }

    }
}
