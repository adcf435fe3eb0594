/*
 * Chains two existing tandem-cone conversions, turning the intermediate Dixon config back into a
 * profile so the Dixon4 step can read it.
 */
using Dixon4MonitorModule;
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan2;
using System;
using System.ComponentModel.Composition;
using CommonProfileModule.Profile.DistStatCombined.Cone;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using FenbeRio;
using DixonProfileModule.ProfileDixon.DistStatCombined.Cone;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.WendyToDixon4.TandemCone
{
    /// <summary>
    /// Converts a Wendy tandem-cone profile in two steps, Wendy to Dixon and then Dixon to Dixon4,
    /// with no Zalmevan stages in between.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    class TandemConeTransferDefinition : AbstractTransferDefinition<Dixon4MonitorDevice,    WendyMonitorTandemConeProfile>
    {

        public TandemConeTransferDefinition()
            : base(55) { }

        /// <summary>
        /// Resolved through MEF; Value is first read when TransferImpl converts the intermediate
        /// config.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, WendyMonitorTandemConeProfile source)
        {

            var transfer = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.TandemCone.TandemConeTransferDefinition();
            // The Wendy-to-Dixon step returns a config, which the manager rebuilds as a profile
            // for the next step.
            AbstractConfigProfile dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(transfer.Transfer(targetDevice, source));

            var transfer1 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.TandemCone.TandemConeTransferDefinition();
            // The Dixon-to-Dixon4 tandem-cone definition builds the final profile, and its config
            // is returned as is.
            return transfer1.Transfer(targetDevice, dixonProfile);
        }
    }

}
