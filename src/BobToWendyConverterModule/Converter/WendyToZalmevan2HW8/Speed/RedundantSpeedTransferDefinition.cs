/*
 * Builds a Zalmevan2 HW8 config from a redundant Wendy speed profile by running three other
 * transfer definitions one after another. Each step returns a config, and the imported profile
 * manager turns that config back into a profile, because the next step takes a profile as its
 * source. The same target device is passed to all three steps, and only the last step's config is
 * returned.
 */
using System;
using System.ComponentModel.Composition;
using Zalmevan2MonitorModule;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;

namespace BobToWendyConverterModule.Converter.WendyToZalmevan2HW8.Speed
{
    /// <summary>
    /// Converts a redundant speed profile for Zalmevan2 HW8 by chaining three steps: Wendy to
    /// Zalmevan, Zalmevan to Zalmevan2, then Zalmevan2 to HW8.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    class RedundantSpeedTransferDefinition : AbstractTransferDefinition<Zalmevan2HW8MonitorDevice, WendyMonitorSpeedProfileRedundant>
    {
        /// <summary>
        /// Filled by MEF. Value is first read inside TransferImpl, so composition must have run
        /// before any transfer.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public RedundantSpeedTransferDefinition() : base(14)
        {
        }

        protected override IDeviceConfig TransferImpl(Zalmevan2HW8MonitorDevice targetDevice,
            WendyMonitorSpeedProfileRedundant source)
        {
            // Each step is created fresh with new on every call rather than taken from the MEF
            // container.
            var speedTransferDefinition = new Converter.WendyToZalmevan.Speed.RedundantSpeedTransferDefinition();
            var profileSpeedZalmevan =
                configProfileManager.Value.CreateProfileFromConfig(
                    speedTransferDefinition.Transfer(targetDevice, source));

            var speedTransferDefinitionZalmevan2 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.RedundantSpeedTransferDefinition();
            var profileSpeedZalmevan2 =
                configProfileManager.Value.CreateProfileFromConfig(
                    speedTransferDefinitionZalmevan2.Transfer(targetDevice, profileSpeedZalmevan));

            var speedTransferDefinitionZalmevan2HW8 = new Converter.Zalmevan2ToZalmevan2HW8.Speed.RedundantSpeedTransferDefinition();

            return speedTransferDefinitionZalmevan2HW8.Transfer(targetDevice, profileSpeedZalmevan2);
        }

    }
}
