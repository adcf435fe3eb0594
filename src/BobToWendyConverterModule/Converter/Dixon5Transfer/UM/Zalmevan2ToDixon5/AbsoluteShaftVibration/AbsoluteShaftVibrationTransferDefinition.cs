/*
 * Converts a Zalmevan2 absolute shaft vibration profile into a Dixon5 monitor config by chaining
 * three existing transfer definitions: Zalmevan2 to Dixon, Dixon to Dixon2, then Dixon2 to Dixon5.
 * Each stage's config is turned back into a profile through the imported profile manager so it can
 * feed the next stage. The class is exported to MEF as an ITransferDefinition.
 */
using System;
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration;
using BobToWendyConverterModule.Converter.Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration;
using BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon2ToDixon5.AbsoluteShaftVibration;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.AbsoluteShaftVibration;
using Dixon5MonitorModule;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Zalmevan2ToDixon5.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon5MonitorDevice, Zalmevan2AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// Lazy import resolved at first use inside TransferImpl, so the container must have
        /// satisfied imports before a transfer runs.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> configProfileManager;

        public AbsoluteShaftVibrationTransferDefinition() : base(67)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, Zalmevan2AbsoluteShaftVibrationProfile source)
        {
            var transfer = new Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            // The same Dixon5 target device is passed to every stage.
            var dixonProfile = configProfileManager.Value.CreateProfileFromConfig(transfer.Transfer(targetDevice, source));

            var dixon2Transfer = new Converter.Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var dixon2Profile = configProfileManager.Value.CreateProfileFromConfig(dixon2Transfer.Transfer(targetDevice, dixonProfile));
            var dixon5Transfer = new Converter.Dixon5Transfer.UM.Dixon2ToDixon5.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            return dixon5Transfer.Transfer(targetDevice, dixon2Profile);
        }
    }
}
