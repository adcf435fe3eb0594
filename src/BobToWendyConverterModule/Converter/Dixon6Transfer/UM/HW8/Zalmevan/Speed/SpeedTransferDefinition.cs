/*
 * Produces the target config by handing the source through three transfer definitions in turn. The
 * profile manager rebuilds a profile from each intermediate config, because every next step takes
 * a profile as input rather than a config.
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
    /// Non-redundant counterpart of the redundant Zalmevan converter: Zalmevan, then Zalmevan2 HW8,
    /// then Dixon HW8, then the target config.
    /// </summary>
    [Export(typeof (ITransferDefinition))]
    internal class SpeedTransferDefinition
        : AbstractTransferDefinition<Dixon6HW8MonitorDevice, ZalmevanMonitorSpeedProfile>
    {
        /// <summary>
        /// Set by MEF composition; the manager is resolved lazily on the first Value access in
        /// TransferImpl.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        public SpeedTransferDefinition() : base(77) {}

        /// <summary>
        /// The target device stays the same across all steps, and only the final step's result
        /// leaves the method, as a config and not as a profile.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, ZalmevanMonitorSpeedProfile source)
        {
            var transferDef1 = new ZalmevanToZalmevan2HW8.Speed.SpeedTransferDefinition();
            var tempZalmevan2Profile = _configProfileManager.Value.CreateProfileFromConfig(transferDef1.Transfer(targetDevice, source));

            var transferDef2 = new DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed.SpeedTransferDefinition();
            var tempDixonProfile = _configProfileManager.Value.CreateProfileFromConfig(transferDef2.Transfer(targetDevice, tempZalmevan2Profile));

            var transferDef3 = new Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed.SpeedTransferDefinition();
            return transferDef3.Transfer(targetDevice, tempDixonProfile);
        }
    }
}
