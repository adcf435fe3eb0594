/*
 * Delegates the whole conversion to two existing transfer definitions. The config from the first
 * one is turned into a profile by the profile manager, and that profile becomes the input of the
 * second.
 */
using System;
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2;
using BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon;
using BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.Speed;
using Dixon6MonitorModule;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SpeedHW8;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Zalmevan2.HW7AndLowerToHW8_Speed
{
    /// <summary>
    /// Redundant Zalmevan2 profiles of HW7 and lower are first raised to a Dixon HW8 profile. They
    /// are then converted with the HW8-to-HW8 rules.
    /// </summary>
    [Export(typeof (ITransferDefinition))]
    internal class RedundantSpeedTransferDefinition
        : AbstractTransferDefinition<Dixon6HW8MonitorDevice, Zalmevan2MonitorSpeedProfileRedundant>
    {
        /// <summary>
        /// MEF fills this in when the instance is composed; Value yields the manager when
        /// TransferImpl first needs it.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        public RedundantSpeedTransferDefinition() : base(77) {}

        /// <summary>
        /// Both steps get the same targetDevice, and the second step's config is returned unchanged
        /// as the result of this definition.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, Zalmevan2MonitorSpeedProfileRedundant source)
        {
            var transferDef1 = new DixonTransfer.UM.HW8.Zalmevan2.HW7AndLowerToHW8_Speed.RedundantSpeedTransferDefinition();
            var tempDixonHWProfile = _configProfileManager.Value.CreateProfileFromConfig(transferDef1.Transfer(targetDevice, source));

            var transferDef2 = new Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed.RedundantSpeedTransferDefinition();
            return transferDef2.Transfer(targetDevice, tempDixonHWProfile);
        }
    }
}
