/*
 * Converts a Zalmevan2 absolute shaft vibration profile into a Dixon6 monitor config by running
 * four existing transfer definitions one after another. After each of the first three hops, the
 * MEF-imported config profile manager turns the output config back into a profile, which becomes
 * the source of the next hop. Every hop gets the same Dixon6 target device, and only the last
 * hop's config is returned.
 */
using System;
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.AbsoluteShaftVibration;
using CommonServiceLocator;
using Dixon6MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Zalmevan2ToDixon6.AbsoluteShaftVibration
{
    /// <summary>
    ///     Absolute Shaft Vibration Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice,
        Zalmevan2AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// MEF sets this field on composition, and it stays null until then, so TransferImpl needs
        /// an instance that MEF has composed.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager = null!;

        /// <inheritdoc />
        public AbsoluteShaftVibrationTransferDefinition() : base(95)
        {
        }

        /// <summary>
        /// Unlike the SMax chains, this one goes through Dixon2 instead of Dixon4: Zalmevan2 to
        /// Dixon, Dixon to Dixon2, Dixon2 to Dixon5, Dixon5 to Dixon6. Each intermediate config is
        /// rebuilt into a profile for the next hop.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice,
            Zalmevan2AbsoluteShaftVibrationProfile source)
        {
            // The hop classes are written with global:: and full namespaces because each one is
            // also named AbsoluteShaftVibrationTransferDefinition, the same as this class.
            var zalmevan2ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var configProfileFromDixon5Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixon5TransferDefinition.Transfer(targetDevice, source));

            var dixonToDixon2TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var configProfileFromDixon2Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixonToDixon2TransferDefinition.Transfer(targetDevice, configProfileFromDixon5Transfer));

            // This hop reads the profile rebuilt from the Dixon2 config, and its own output is
            // rebuilt again to feed the Dixon6 hop.
            var dixon2ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon2ToDixon5.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var configProfileFromDixon5Transfer1 =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixon2ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromDixon2Transfer));

            var absoluteShaftVibrationTransferDefinitionDixon5ToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            // The Dixon6 config from this last hop is returned as is, since no later hop needs a
            // profile.
            var absoluteShaftVibrationTransferDefinitionDixon5ToDixon61 =
                absoluteShaftVibrationTransferDefinitionDixon5ToDixon6.Transfer(targetDevice,
                    configProfileFromDixon5Transfer1);

            return absoluteShaftVibrationTransferDefinitionDixon5ToDixon61;
        }
    }
}
