/*
 * Produces a Zalmevan2 HW8 config for a single Wendy speed profile. Every intermediate step
 * returns a config, which the imported profile manager converts back into a profile for the next
 * step's source. All three steps receive the same target device.
 */
using Zalmevan2MonitorModule;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.WendyToZalmevan2HW8.Speed
{
    /// <summary>
    /// Converts a single speed profile for Zalmevan2 HW8 through the Wendy, Zalmevan, Zalmevan2 and
    /// HW8 chain. It mirrors the redundant variant.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    class SpeedTransferDefinition : AbstractTransferDefinition<Zalmevan2HW8MonitorDevice, WendyMonitorSpeedProfile>
    {
        /// <summary>
        /// Filled by MEF. It is resolved on first use inside TransferImpl, so composition has to be
        /// complete before a transfer runs.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public SpeedTransferDefinition() : base(14)
        {
        }

        protected override IDeviceConfig TransferImpl(Zalmevan2HW8MonitorDevice targetDevice,
            WendyMonitorSpeedProfile source)
        {
            var speedTransferDefinition = new Converter.WendyToZalmevan.Speed.SpeedTransferDefinition();
            var profileSpeedZalmevan =
                configProfileManager.Value.CreateProfileFromConfig(
                    speedTransferDefinition.Transfer(targetDevice, source));

            var speedTransferDefinitionZalmevan2 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.SpeedTransferDefinition();
            var profileSpeedZalmevan2 =
                configProfileManager.Value.CreateProfileFromConfig(
                    speedTransferDefinitionZalmevan2.Transfer(targetDevice, profileSpeedZalmevan));

            var speedTransferDefinitionZalmevan2HW8 = new Converter.Zalmevan2ToZalmevan2HW8.Speed.SpeedTransferDefinition();

            // Only the final step's config is returned, and the intermediate profiles are not
            // kept.
            return speedTransferDefinitionZalmevan2HW8.Transfer(targetDevice, profileSpeedZalmevan2);
        }
    }
}
