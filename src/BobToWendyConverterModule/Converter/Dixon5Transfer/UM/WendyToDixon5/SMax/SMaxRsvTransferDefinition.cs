/*
 * Converts a Wendy SMax relative shaft vibration profile into a Dixon5 monitor config by passing
 * it through four existing transfer definitions in turn. Between hops, the imported config profile
 * manager rebuilds a profile from each returned config, because the next hop takes a profile.
 * Deriving from the SMax base fixes the target device type to Dixon5MonitorDevice and supplies the
 * base constructor value, so no constructor is declared here.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.SMax.RelativShaftVibration;
using Dixon5MonitorModule;
using JalteRo.Profile.SMax.RelativeShaftVibration;
using BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax;
using BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax;
using BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.WendyToDixon5.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxRsvProfile, Dixon5MonitorSMaxRsvProfile>
    {
        /// <summary>
        /// Lazy import: the first read of Value creates the manager, and the three rebuilds below
        /// share it.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        /// <summary>
        /// The chain runs one generation at a time: Wendy to Zalmevan2, Zalmevan2 to Dixon, Dixon to
        /// Dixon4, then Dixon4 to Dixon5. Each step expects the profile type the step before
        /// produces, so the order cannot change.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, WendyMonitorSMaxRsvProfile source)
        {
            // Several imported namespaces each hold an SMaxRsvTransferDefinition, and inside this
            // namespace the bare name means this class. For that reason every hop is written with
            // global:: and its full path.
            var smaxRsvTransferDefinitionToWendy2 = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxRsvTransferDefinition();
            AbstractConfigProfile profileWendy2 =
                _configProfileManager.Value.CreateProfileFromConfig(smaxRsvTransferDefinitionToWendy2.Transfer(targetDevice, source));

            var dixonSmaxRsvTransferDefinition = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvTransferDefinition();
            AbstractConfigProfile profileDixon =
                _configProfileManager.Value.CreateProfileFromConfig(dixonSmaxRsvTransferDefinition.Transfer(targetDevice, profileWendy2));

            var smaxRsvTransferDefinitionToDixon4 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvTransferDefinition();
            AbstractConfigProfile profileToDixon4 =
                _configProfileManager.Value.CreateProfileFromConfig(smaxRsvTransferDefinitionToDixon4.Transfer(targetDevice, profileDixon));

            // The last hop's config is returned as is. An exception from any earlier hop ends the
            // chain before this point.
            var smaxRsvTransferDefinitionToDixon5 = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvTransferDefinition();

            return smaxRsvTransferDefinitionToDixon5.Transfer(targetDevice, profileToDixon4);
        }
    }
}
