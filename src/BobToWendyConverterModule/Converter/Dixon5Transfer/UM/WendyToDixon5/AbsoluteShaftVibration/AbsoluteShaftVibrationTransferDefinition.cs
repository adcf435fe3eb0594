/*
 * Converts a Wendy absolute shaft vibration profile into a Dixon5 monitor config by running four
 * existing transfer definitions in sequence. After each of the first three hops, the imported
 * config profile manager turns the returned config back into a profile, because every hop takes a
 * profile as input. The same Dixon5 target device is handed to every hop. No hop is wrapped in
 * error handling, so an exception at any stage ends the whole conversion.
 */
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using Dixon5MonitorModule;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.WendyToDixon5.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon5MonitorDevice, AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// Lazy import: the manager is created on the first access to Value and reused for the
        /// three rebuilds below.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public AbsoluteShaftVibrationTransferDefinition() : base(66)
        {

        }

        /// <summary>
        /// This chain goes through Dixon2, not Dixon4: Wendy to Zalmevan2, Zalmevan2 to Dixon, Dixon
        /// to Dixon2, then Dixon2 to Dixon5. Each step needs the profile type the step before
        /// yields.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
        {
            // Each hop type is written with global:: and its full namespace, because the name
            // AbsoluteShaftVibrationTransferDefinition also names this class.
            var absoluteShaftVibrationTransferDefinitionToWendy2 = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            AbstractConfigProfile profileWendy2 = configProfileManager.Value.CreateProfileFromConfig(absoluteShaftVibrationTransferDefinitionToWendy2.Transfer(targetDevice, source));

            var absoluteShaftVibrationTransferDefinitionToDixon = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            AbstractConfigProfile profileDixon = configProfileManager.Value.CreateProfileFromConfig(absoluteShaftVibrationTransferDefinitionToDixon.Transfer(targetDevice, profileWendy2));

            var absoluteShaftVibrationTransferDefinitionToDixon2 = new global::BobToWendyConverterModule.Converter.Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            AbstractConfigProfile profileDixon2 = configProfileManager.Value.CreateProfileFromConfig(absoluteShaftVibrationTransferDefinitionToDixon2.Transfer(targetDevice, profileDixon));

            var dualTransferDefinitionToDixon5 = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon2ToDixon5.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();

            return dualTransferDefinitionToDixon5.Transfer(targetDevice, profileDixon2);
        }
    }
}
