/*
 * Builds dual-channel Dixon4 monitor profiles and is exported through MEF both as its own type and
 * as AbstractConfigProfileFactory. The FilterPartFactories override keeps only the injected
 * single-channel part factories that support a Dixon4 monitor device. CreateFromConfig rebuilds a
 * profile from a Wendy config from its two channel parts, and CreateNew builds one from two chosen
 * part factories. SupportsDevice accepts two monitor card device types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using Dixon4BaseInterface;
using Dixon4MonitorModule;
using log4net;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfil;
using AbstractConfigProfileFactory = CommonDeviceInterface.Profile.AbstractConfigProfileFactory;
using AbstractConfigProfile = CommonDeviceInterface.Profile.AbstractConfigProfile;

namespace GalriLio.ProfileDixon
{
    [Export(typeof(Dixon4MonitorDualProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Dixon4MonitorDualProfileFactory : AbstractMonitorDualProfileFactory
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public override uint ProfileVersionPriority => 7U;

        [ImportingConstructor]
        public Dixon4MonitorDualProfileFactory([Import] IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories) : base(availablePartFactories)
        {
        }

        protected override IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories)
        {
            // A fresh device instance serves only as a probe for SupportsDevice.
            var dixon4 = new Dixon4MonitorDevice();
            var res = factories.Where(x => x.SupportsDevice(dixon4));
            // The Where query is lazy, so this logging loop runs SupportsDevice once per factory,
            // and the caller runs it again on each enumeration. The pre-increment numbers the
            // first factory as 1.
            int counter = 0;
            foreach (var y in res)
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("FilterPartFactories: {1} Factory: {0}", y.ProfilePartName, ++counter);
            return res;
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Stays null if the config is not an AbstractWendyConfig or if either channel part is
            // missing.
            Dixon4MonitorDualProfile profile = null;
            if (config is AbstractWendyConfig conf)
            {
                var container = conf.ConfigContainer;
                var parts = GetSingelChannelParts(config, container, "DixonMonitorDualProfile", "0.0");
                if (parts is null == false && parts.Item1 is null == false && parts.Item2 is null == false)
                {
                    profile = new Dixon4MonitorDualProfile(parts.Item1, parts.Item2);
                    // The profile first gets its two parts, then reads its settings from the same
                    // config.
                    profile.ReadFromContainer(conf);
                }
            }
            return profile;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The null-conditional keeps a null device from being dereferenced.
            return new Dixon4MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon4MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// For example, a base name "X" gives "XDixon4".
        /// </summary>
        public override string ProfileName4Remoting => $"{base.ProfileName4Remoting}Dixon4";

        public override AbstractConfigProfile CreateNew(AbstractCommonSingleChannelPartFactory _selectedFactoryCh1, AbstractCommonSingleChannelPartFactory _selectedFactoryCh2)
        {
            // Both factories must be non-null and present in AvailablePartFactories; otherwise
            // this returns null.
            if (_selectedFactoryCh1 is null == false && _selectedFactoryCh2 is null == false && AvailablePartFactories.Contains(_selectedFactoryCh1) && AvailablePartFactories.Contains(_selectedFactoryCh2))
                return new Dixon4MonitorDualProfile(_selectedFactoryCh1, _selectedFactoryCh2);
            return null;
        }
    }
}
