/*
 * Converts a Zalmevan2 SMax absolute bearing vibration profile into a Dixon4 config in two passes.
 * The Dixon converter produces an intermediate config, the imported profile manager rebuilds it as
 * a Dixon profile, and the Dixon-to-Dixon4 converter turns that profile into the returned config.
 * No constructor is declared, so the base class's parameterless constructor is used.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibration;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Zalmevan2ToDixon4.SMax
{
    /// <summary>
    /// Exported as ITransferDefinition so MEF discovers it as a plug-in converter for Zalmevan2 SMax
    /// absolute bearing vibration profiles into Dixon4.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibration.Zalmevan2MonitorSMaxAbvProfile, Dixon4MonitorSMaxAbvProfile>
    {
        /// <summary>
        /// Set by MEF composition and resolved lazily on the first Value access in TransferImpl.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorModule.Dixon4MonitorDevice targetDevice, CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibration.Zalmevan2MonitorSMaxAbvProfile source)
        {
            DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvTransferDefinition intermediate = new DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvTransferDefinition();
            // The config from the first pass is not returned directly; it is first turned into a
            // profile, which is the input the final converter takes.
            var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(intermediate.Transfer(targetDevice, source));
            Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition final = new Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition();
            return final.Transfer(targetDevice, dixonProfile);
        }
    }
}
