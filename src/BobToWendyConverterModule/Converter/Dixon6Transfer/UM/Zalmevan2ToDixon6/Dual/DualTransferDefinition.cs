/*
 * Converts a Zalmevan2 dual monitor profile into a Dixon6 monitor config by chaining four existing
 * dual transfer definitions in a fixed order. The MEF-imported config profile manager rebuilds
 * each intermediate config into the profile that the next hop takes as source. All hops receive
 * the same Dixon6 target device, and the last hop's config is returned unchanged.
 */
using System;
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2;
using CommonServiceLocator;
using Dixon6MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Zalmevan2ToDixon6.Dual
{
    /// <summary>
    ///     Dual Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    internal class DualTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, Zalmevan2MonitorDualProfile>
    {
        /// <summary>
        /// MEF injects this field on composition; reading .Value on an instance that was never
        /// composed would dereference null.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager = null!;

        /// <inheritdoc />
        public DualTransferDefinition() : base(96)
        {
        }

        /// <summary>
        /// Four hops: Zalmevan2 to Dixon, Dixon to Dixon4, Dixon4 to Dixon5, Dixon5 to Dixon6. Each
        /// config is rebuilt into a profile before the next hop, because each definition takes a
        /// profile as input.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice,
            Zalmevan2MonitorDualProfile source)
        {
            // Each hop class is named in full with global:: because it shares the name
            // DualTransferDefinition with this class.
            var zalmevan2ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();
            var configProfileFromDixon5Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixon5TransferDefinition.Transfer(targetDevice, source));

            var dixonToDixon4TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.Dual.DualTransferDefinition();
            var configProfileFromDixon4Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixonToDixon4TransferDefinition.Transfer(targetDevice, configProfileFromDixon5Transfer));

            // The Dixon5 hop must come after the Dixon4 hop, since it consumes the profile rebuilt
            // from that hop's config.
            var dixon4ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.Dual.DualTransferDefinition();
            var configProfileFromDixon5Transfer1 =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixon4ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromDixon4Transfer));

            var dualTransferDefinitionDixon5ToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.Dual.DualTransferDefinition();
            // This config is the final result and is not rebuilt into a profile.
            var dualTransferDefinitionDixon5ToDixon61 =
                dualTransferDefinitionDixon5ToDixon6.Transfer(targetDevice, configProfileFromDixon5Transfer1);
            return dualTransferDefinitionDixon5ToDixon61;
        }
    }
}
