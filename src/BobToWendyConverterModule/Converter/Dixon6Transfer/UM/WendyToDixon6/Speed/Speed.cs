/*
 * Converts Wendy speed profiles, single and redundant, into Dixon6 configs by running four
 * converters in sequence: Wendy to Zalmevan, Zalmevan to Zalmevan2, Zalmevan2 to Dixon, then Dixon
 * to Dixon6. After each of the first three steps, the returned config is rebuilt into a profile
 * through the imported config profile manager and becomes the next step's source. The last step's
 * config is returned directly. The redundant class follows the same route, using the redundant
 * converter at each step.
 */
namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.WendyToDixon6.Speed
{
    using System;
    using System.ComponentModel.Composition;


    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.Device;

    using CommonProfileModule.Profile.Speed;

    using Dixon6MonitorModule;

    using DixonProfileModule.ProfileDixon.Speed;
    using ElroNor.Profile.Speed;
    using global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.Speed;
    using global::BobToWendyConverterModule.Converter.WendyToZalmevan.Speed;
    using global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed;
    using global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed;

    /// <summary>
    /// Internal, yet exported as ITransferDefinition, so it is reachable through MEF composition.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    internal class SpeedTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, WendyMonitorSpeedProfile>
    {
        /// <summary>
        /// Filled by MEF composition; an instance created with new and never composed keeps this
        /// field null, and the first read of Value in TransferImpl then throws
        /// NullReferenceException.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        /// <summary>
        /// Passes 76 to the base, the same value the redundant speed converter below uses.
        /// </summary>
        public SpeedTransferDefinition()
            : base(76)
        {
        }

        /// <summary>
        /// Order matters: Wendy to Zalmevan, Zalmevan to Zalmevan2, Zalmevan2 to Dixon, then Dixon to
        /// Dixon6. Each step accepts only the profile type the step before it produced.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, WendyMonitorSpeedProfile source)
        {
            var transferWendyToZalmevan = 
                new global::BobToWendyConverterModule.Converter.WendyToZalmevan.Speed.SpeedTransferDefinition();

            // Wendy speed goes to Zalmevan first, whereas the SMax chain goes straight to
            // Zalmevan2; the config from this step is rebuilt into a profile so it can be the
            // source of the Zalmevan to Zalmevan2 step.
            var IntermZalmevan =
                _configProfileManager.Value.CreateProfileFromConfig(transferWendyToZalmevan.Transfer(targetDevice, source));

            var transferZalmevanToZalmevan2 = 
                new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.SpeedTransferDefinition();

            var IntermZalmevan2 =
                        _configProfileManager.Value.CreateProfileFromConfig(transferZalmevanToZalmevan2.Transfer(targetDevice, IntermZalmevan));

            var transferZalmevan2ToDixon =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed.SpeedTransferDefinition();
            var IntermDixon =
                        _configProfileManager.Value.CreateProfileFromConfig(transferZalmevan2ToDixon.Transfer(targetDevice, IntermZalmevan2));

            // Unlike the SMax and tandem cone chains, this one goes from Dixon to Dixon6 with a
            // single converter, with no Dixon4 or Dixon5 step in between.
            var transferDixonToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.Speed.SpeedTransferDefinition();
            return transferDixonToDixon6.Transfer(targetDevice, IntermDixon);
        }
    }

    [Export(typeof(ITransferDefinition))]
    internal class RedundantSpeedTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, WendyMonitorSpeedProfileRedundant>
    {
        /// <summary>
        /// Same composition requirement as the field in SpeedTransferDefinition: if MEF never fills
        /// it, TransferImpl fails on its first use of Value.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;
        public RedundantSpeedTransferDefinition()
            : base(76)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, WendyMonitorSpeedProfileRedundant source)
        {
            // Each step uses the Redundant variant of the converter, taken from the same
            // namespaces as the single-speed chain.
            var transferWendyToZalmevan =
                new global::BobToWendyConverterModule.Converter.WendyToZalmevan.Speed.RedundantSpeedTransferDefinition();

            var IntermZalmevan =
                    _configProfileManager.Value.CreateProfileFromConfig(transferWendyToZalmevan.Transfer(targetDevice, source));


            var transferZalmevanToZalmevan2 =
                new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.RedundantSpeedTransferDefinition();
            var IntermZalmevan2 =
                        _configProfileManager.Value.CreateProfileFromConfig(transferZalmevanToZalmevan2.Transfer(targetDevice, IntermZalmevan));

            var transferZalmevan2ToDixon =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed.RedundantSpeedTransferDefinition();
            var IntermDixon =
                        _configProfileManager.Value.CreateProfileFromConfig(transferZalmevan2ToDixon.Transfer(targetDevice, IntermZalmevan2));

            var transferDixonToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.Speed.RedundantSpeedTransferDefinition();
            return transferDixonToDixon6.Transfer(targetDevice, IntermDixon);
        }
    }
}
