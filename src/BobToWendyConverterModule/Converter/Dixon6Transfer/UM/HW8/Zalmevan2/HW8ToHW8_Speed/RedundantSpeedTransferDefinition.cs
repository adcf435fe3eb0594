/*
 * Runs two existing transfer definitions in sequence. Between them, the profile manager rebuilds a
 * profile from the first step's config so that the second step can take it as its source.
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
    /// A redundant Zalmevan2 HW8 profile is converted to a Dixon HW8 profile first. That profile is
    /// then converted to the target with the Dixon HW8 rules.
    /// </summary>
    [Export(typeof (ITransferDefinition))]
    internal class RedundantSpeedTransferDefinition
        : AbstractTransferDefinition<Dixon6HW8MonitorDevice, Zalmevan2MonitorSpeedHW8ProfileRedundant>
    {
        /// <summary>
        /// Supplied by MEF composition; the manager itself is only resolved on the first access to
        /// Value inside TransferImpl.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        public RedundantSpeedTransferDefinition() : base(76) {}

        /// <summary>
        /// The same target device is passed to both steps; no profile is built from the final
        /// config, which is returned as is.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, Zalmevan2MonitorSpeedHW8ProfileRedundant source)
        {
            var transferDef1 = new DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed.RedundantSpeedTransferDefinition();
            var tempDixonHWProfile = _configProfileManager.Value.CreateProfileFromConfig(transferDef1.Transfer(targetDevice, source));

            var transferDef2 = new Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed.RedundantSpeedTransferDefinition();
            return transferDef2.Transfer(targetDevice, tempDixonHWProfile);
        }
    }
}
