/*
 * Builds a Dixon5 config from a Zalmevan2 SMaxAbvLf profile by running three existing transfer
 * definitions in sequence. All three use the same target device, and the intermediate results move
 * between them as profiles.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibrationLF;
using Dixon5MonitorModule;
using JalteRo.Profile.SMax.AbsoluteBearingVibrationLF;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Zalmevan2ToDixon5.SMax
{
    /// <summary>
    /// There is no direct path, so this goes Zalmevan2 to Dixon, then Dixon to Dixon4, then Dixon4
    /// to Dixon5.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition :
        AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxAbvLfProfile, Dixon5MonitorSMaxAbvLfProfile>
    {
        /// <summary>
        /// This field is filled by MEF composition, so TransferImpl works only on an instance
        /// composed by the container. On an instance made with new, the field stays null.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager;

        /// <summary>
        /// Each intermediate IDeviceConfig goes through CreateProfileFromConfig and becomes the
        /// source profile of the next step. Only the last step's config is returned without that
        /// conversion.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon5MonitorModule.Dixon5MonitorDevice targetDevice,
            Zalmevan2MonitorSMaxAbvLfProfile source)
        {
            var dixonTransfer = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvLfTransferDefinition();
            var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(dixonTransfer.Transfer(targetDevice, source));

            var dixon4Transfer = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvLfTransferDefinition();
            var dixon4Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon4Transfer.Transfer(targetDevice, dixonProfile));

            // The final hop takes the Dixon4 profile built in the step above, and its config is
            // the result.
            var dixon5Transfer = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvLfTransferDefinition();
            return dixon5Transfer.Transfer(targetDevice, dixon4Profile);
        }
    }
}
