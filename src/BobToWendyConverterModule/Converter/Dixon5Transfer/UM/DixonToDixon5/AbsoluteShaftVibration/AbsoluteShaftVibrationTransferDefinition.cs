/*
 * Converts an absolute-shaft-vibration profile for a Dixon5 device by chaining three transfer
 * definitions: original to Dixon2, Dixon2 to Dixon4, and Dixon4 to Dixon5. Between steps each
 * returned config is turned back into a profile by the imported config profile manager, so every
 * step gets the profile type it expects. The last step's config is returned as is.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration;
using BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.AbsoluteShaftVibration;
using Dixon5MonitorModule;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon5MonitorDevice, AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// Filled by MEF and resolved on first use inside TransferImpl.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        public AbsoluteShaftVibrationTransferDefinition()
            : base(62)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
        {
            var tDef1 = new Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();

            // The first step's config is converted into a profile so it can serve as the source of
            // the next step.
            var profile1 = _configProfileManager.Value.CreateProfileFromConfig(tDef1.Transfer(targetDevice, source));

            var tDef2 = new Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var profile2 = _configProfileManager.Value.CreateProfileFromConfig(tDef2.Transfer(targetDevice, profile1));

            var tDef3 = new Dixon4ToDixon5.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            // No profile is built from the final config; it is the result of this transfer.
            return tDef3.Transfer(targetDevice, profile2);
        }
    }
}
