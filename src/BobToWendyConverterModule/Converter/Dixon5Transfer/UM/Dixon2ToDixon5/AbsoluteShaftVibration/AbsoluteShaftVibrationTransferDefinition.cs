/*
 * Converts a Dixon2 absolute shaft vibration profile into a config for a Dixon5 monitor in two
 * hops. The Dixon2-to-Dixon4 definition produces a config, the config profile manager turns that
 * config back into a profile, and the Dixon4-to-Dixon5 definition turns that profile into the
 * returned config. Both hops use the same target device.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using BrinoLia.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using Dixon5MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon2ToDixon5.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<
        Dixon5MonitorDevice,
        Dixon2AbsoluteShaftVibrationProfile
    >
    {
        /// <summary>
        /// Lazy holds off the service locator lookup until the first TransferImpl call, so this
        /// definition can be created before the locator is ready. The resolved manager is then
        /// reused for later calls.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> configProfileManager =
            new(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        public AbsoluteShaftVibrationTransferDefinition() : base(62)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice,
            Dixon2AbsoluteShaftVibrationProfile source)
        {
            // Each call creates new definition objects for both hops, and none of them is kept
            // after the call.
            var dixon4Transfer = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var dixon4Profile = configProfileManager.Value.CreateProfileFromConfig(dixon4Transfer.Transfer(targetDevice, source));
            var dixon5Transfer = new Dixon4ToDixon5.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            return dixon5Transfer.Transfer(targetDevice, dixon4Profile);
        }
    }
}
