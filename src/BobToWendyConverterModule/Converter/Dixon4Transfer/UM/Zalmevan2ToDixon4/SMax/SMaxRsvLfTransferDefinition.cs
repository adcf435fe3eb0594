/*
 * Converts a Zalmevan2 SMax low-frequency relative shaft vibration profile into a Dixon4 config by
 * way of the Dixon format. The Zalmevan2-to-Dixon converter runs first, the imported profile
 * manager rebuilds its config as a profile, and the Dixon-to-Dixon4 converter produces the result.
 * Both converters are created fresh on each call, so nothing is shared between transfers except
 * the imported manager.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibrationLF;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Zalmevan2ToDixon4.SMax
{
    /// <summary>
    /// Exported as ITransferDefinition so MEF discovers it as a plug-in converter for Zalmevan2 SMax
    /// low-frequency relative shaft vibration profiles.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibrationLF.Zalmevan2MonitorSMaxRsvLfProfile, Dixon4MonitorSMaxRsvLfProfile>
    {
        /// <summary>
        /// Stays null unless MEF composes this instance, and TransferImpl depends on it.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorModule.Dixon4MonitorDevice targetDevice, CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibrationLF.Zalmevan2MonitorSMaxRsvLfProfile source)
        {
            DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvLfTransferDefinition intermediate = new DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvLfTransferDefinition();
            // The intermediate config becomes a profile here because the second step takes a
            // profile, not a config.
            var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(intermediate.Transfer(targetDevice, source));
            Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvLfTransferDefinition final = new Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvLfTransferDefinition();
            return final.Transfer(targetDevice, dixonProfile);
        }
    }
}
