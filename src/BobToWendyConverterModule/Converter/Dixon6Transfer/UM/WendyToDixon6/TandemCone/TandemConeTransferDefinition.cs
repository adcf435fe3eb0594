/*
 * Converts a Wendy tandem cone profile into a Dixon6 config in three steps: Wendy to Dixon, Dixon
 * to Dixon4, then Dixon4 to Dixon6. Each intermediate config is rebuilt into a profile through the
 * imported manager before the next step. Unlike the speed and SMax chains, it goes to Dixon
 * directly, with no Zalmevan stage.
 */
namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.WendyToDixon6.TandemCone
{
    using System;
    using System.ComponentModel.Composition;

    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.Device;

    using CommonProfileModule.Profile.DistStatCombined.Cone;

    using Dixon6MonitorModule;

    using DixonProfileModule.ProfileDixon.DistStatCombined.Cone;
    using global::BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.TandemCone;
    using global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.TandemCone;
    using global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.TandemCone;

    [Export(typeof(ITransferDefinition))]
    public class TandemConeTransferDefinition :
        AbstractTransferDefinition<Dixon6MonitorDevice, WendyMonitorTandemConeProfile>
    {
        /// <summary>
        /// Set by MEF composition; if this instance is not composed, the field stays null and
        /// TransferImpl throws at its first use of Value.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;
        public TandemConeTransferDefinition()
            : base(70)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, WendyMonitorTandemConeProfile source)
        {
            var transferWyToDx = new 
                global::BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.TandemCone.TandemConeTransferDefinition();

            var IntermDixon =
                        _configProfileManager.Value.CreateProfileFromConfig(transferWyToDx.Transfer(targetDevice, source));

            var transferDxToDx4 = new 
                global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.TandemCone.TandemConeTransferDefinition();
            var IntermDixon4 =
                        _configProfileManager.Value.CreateProfileFromConfig(transferDxToDx4.Transfer(targetDevice, IntermDixon));

            // The Dixon4 to Dixon6 step skips a Dixon5 stage, and its config is returned unchanged
            // as the result of the whole chain.
            var transferDx4ToDx6 = new 
                global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.TandemCone.TandemConeTransferDefinition();
            return transferDx4ToDx6.Transfer(targetDevice, IntermDixon4);
        }
    }
}
