namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.ZalmevanToDixon.Speed
{
    using System;
    using System.ComponentModel.Composition;

    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.Device;

    using FenbeRio;

    using CommonProfileModule.ProfileZalmevan.Speed;
    using global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed;
    using global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed;

    /// <summary>
    /// Converter form <see cref="ZalmevanMonitorSpeedProfile"/> to <see cref="MonitorSpeedProfile"/>
    /// </summary>
    [Export(typeof(CommonDeviceInterface.Profile.ITransferDefinition))]
    internal class SpeedTransferDefinition : AbstractTransferDefinition<DixonMonitorDevice, ZalmevanMonitorSpeedProfile>
    {
        /// <summary>
        /// Resolved lazily by MEF, so the profile manager is only looked up once a transfer
        /// actually runs.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        /// <summary>
        /// The value passed to the base constructor is the same for every Zalmevan to Dixon
        /// converter in this module.
        /// </summary>
        public SpeedTransferDefinition()
            : base(25)
        {
        }

        /// <summary>
        /// The conversion goes through Zalmevan2, reusing the two single-step converters instead of
        /// mapping fields directly.
        /// </summary>
        protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, ZalmevanMonitorSpeedProfile source)
        {
            // The step converter is created with new, so MEF does not satisfy its imports; it must
            // not rely on any import to run.
            var transferZalmevanToZalmevan2 = new 
                global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.SpeedTransferDefinition();

            // The config from the first step is turned back into a profile because the next
            // converter takes a profile, not a config.
            var IntermZalmevan2 =
                this.configProfileManager.Value.CreateProfileFromConfig(transferZalmevanToZalmevan2.Transfer(targetDevice, source));

            var transferZalmevan2ToDixon = new 
                global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed.SpeedTransferDefinition();

            // The Zalmevan2 to Dixon step yields the final config for the target device; no profile
            // is built from it here.
            return transferZalmevan2ToDixon.Transfer(targetDevice, IntermZalmevan2);
        }
    }

    /// <summary>
    /// Converter form <see cref="ZalmevanMonitorSpeedProfileRedundant"/> to <see cref="MonitorSpeedProfileRedundant"/> 
    /// </summary>
    [Export(typeof(CommonDeviceInterface.Profile.ITransferDefinition))]
    internal class RedundantSpeedTransferDefinition
        : AbstractTransferDefinition<DixonMonitorDevice, ZalmevanMonitorSpeedProfileRedundant>
    {
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public RedundantSpeedTransferDefinition()
            : base(25)
        {
        }

        /// <summary>
        /// Same two-step chain as the plain speed converter, but through the redundant variants at
        /// every step.
        /// </summary>
        protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, ZalmevanMonitorSpeedProfileRedundant source)
        {
            var transferZalmevanToZalmevan2 =
                new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.RedundantSpeedTransferDefinition();
            var IntermZalmevan2 =
                this.configProfileManager.Value.CreateProfileFromConfig(transferZalmevanToZalmevan2.Transfer(targetDevice, source));

            var transferZalmevan2ToDixon =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed.RedundantSpeedTransferDefinition();
            return transferZalmevan2ToDixon.Transfer(targetDevice, IntermZalmevan2);
        }
    }
}
