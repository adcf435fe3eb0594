/*
 * Delegates to two existing transfer definitions. The first step's config is converted back into a
 * profile by the profile manager before it is handed to the second step.
 */
using System;
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2;
using BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon;
using BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;
using Dixon6MonitorModule;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SpeedHW8;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed
{
    /// <summary>
    /// Non-redundant Zalmevan2 HW8 conversion done in two steps: first to a Dixon HW8 profile, then
    /// to the target config.
    /// </summary>
    [Export(typeof (ITransferDefinition))]
    internal class SpeedTransferDefinition
        : AbstractTransferDefinition<Dixon6HW8MonitorDevice, Zalmevan2MonitorSpeedHW8Profile>
    {
        /// <summary>
        /// Injected by MEF; resolved lazily on the first use of Value in TransferImpl.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        public SpeedTransferDefinition() : base(76) {}

        /// <summary>
        /// Both steps work against the same target device, and the second step's config is the
        /// value this method returns.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, Zalmevan2MonitorSpeedHW8Profile source)
        {
            var transferDef1 = new DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed.SpeedTransferDefinition();
            var tempDixonHWProfile = _configProfileManager.Value.CreateProfileFromConfig(transferDef1.Transfer(targetDevice, source));

            var transferDef2 = new Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed.SpeedTransferDefinition();
            return transferDef2.Transfer(targetDevice, tempDixonHWProfile);
        }
    }
}
