/*
 * Chains three existing redundant speed transfer definitions: Zalmevan to Zalmevan2, Zalmevan2 to
 * Dixon, then Dixon to Dixon6. Each config except the last is rebuilt as a profile through the
 * config profile manager for the next hop. All three hops receive the same Dixon6 target device.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.ZalmevanToDixon6.Speed
{
    /// <summary>
    /// Exported as ITransferDefinition; converts a Zalmevan redundant speed profile through Zalmevan2
    /// and Dixon before Dixon6.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    internal class RedundantSpeedTransferDefinition : AbstractTransferDefinition<Dixon6MonitorModule.Dixon6MonitorDevice,
        CommonProfileModule.ProfileZalmevan.Speed.ZalmevanMonitorSpeedProfileRedundant>
    {
        /// <summary>
        /// MEF fills this import when composition creates the instance. Without that, the field
        /// stays null and the first Value access fails.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager;

        public RedundantSpeedTransferDefinition() : base(76)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice,
            CommonProfileModule.ProfileZalmevan.Speed.ZalmevanMonitorSpeedProfileRedundant source)
        {
            var transferDefinitionZalmevanToZalmevan2 = new ZalmevanToZalmevan2.Speed.RedundantSpeedTransferDefinition();
            // The first hop turns the Zalmevan source into a Zalmevan2 config, which is rebuilt as
            // a profile for the Dixon step.
            var zalmevan2Config = _configProfileManager.Value.CreateProfileFromConfig(transferDefinitionZalmevanToZalmevan2.Transfer(targetDevice, source));
            var transferDefinition = new DixonTransfer.UM.Zalmevan2ToDixon.Speed.RedundantSpeedTransferDefinition();
            // The second intermediate config is also converted back, because the Dixon to Dixon6
            // definition takes a profile.
            var dixonConfig = _configProfileManager.Value.CreateProfileFromConfig(transferDefinition.Transfer(targetDevice, zalmevan2Config));
            var dixon6TransferDef = new DixonToDixon6.Speed.RedundantSpeedTransferDefinition();
            return dixon6TransferDef.Transfer(targetDevice, dixonConfig);
        }
    }
}
