/*
 * Builds the target config by running three existing transfer definitions one after the other.
 * After each of the first two steps, the config it returns goes to the profile manager, which
 * turns it back into a profile for the next step.
 */
using System;
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2;
using BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan.Speed;
using Dixon6MonitorModule;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SpeedHW8;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Zalmevan.Speed
{
    /// <summary>
    /// Converts a redundant Zalmevan speed profile in three steps. It first makes a Zalmevan2 HW8
    /// profile, then a Dixon HW8 profile, then the target config.
    /// </summary>
    [Export(typeof (ITransferDefinition))]
    internal class RedundantSpeedTransferDefinition
        : AbstractTransferDefinition<Dixon6HW8MonitorDevice, ZalmevanMonitorSpeedProfileRedundant>
    {
        /// <summary>
        /// Filled in by MEF when this instance is composed; Value creates or fetches the manager on
        /// first use, which here happens inside TransferImpl.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        public RedundantSpeedTransferDefinition() : base(77) {}

        /// <summary>
        /// All three steps receive the same targetDevice, so each intermediate config is built for
        /// the final device. The third step's config is returned directly, without making a profile
        /// from it.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, ZalmevanMonitorSpeedProfileRedundant source)
        {
            var transferDef1 = new ZalmevanToZalmevan2HW8.Speed.RedundantSpeedTransferDefinition();
            var tempZalmevan2Profile = _configProfileManager.Value.CreateProfileFromConfig(transferDef1.Transfer(targetDevice, source));

            var transferDef2 = new DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed.RedundantSpeedTransferDefinition();
            var tempDixonProfile = _configProfileManager.Value.CreateProfileFromConfig(transferDef2.Transfer(targetDevice, tempZalmevan2Profile));

            var transferDef3 = new Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed.RedundantSpeedTransferDefinition();
            return transferDef3.Transfer(targetDevice, tempDixonProfile);
        }
    }
}
