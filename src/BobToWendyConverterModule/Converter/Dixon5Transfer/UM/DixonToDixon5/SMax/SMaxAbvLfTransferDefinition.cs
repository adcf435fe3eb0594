/*
 * Converts an older SMax absolute bearing vibration LF profile into a Dixon5 monitor config in two
 * hops: first to the Dixon4 format, then from Dixon4 to Dixon5. Between the hops, the imported
 * config profile manager rebuilds a profile from the Dixon4 config, because the second hop takes a
 * profile.
 */
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using Dixon5MonitorModule;
using JalteRo.Profile.SMax.AbsoluteBearingVibrationLF;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF.MonitorSMaxAbvLfProfile, Dixon5MonitorSMaxAbvLfProfile>
    {
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF.MonitorSMaxAbvLfProfile source)
        {
            // Written with global:: and the full path because, inside this namespace, the bare
            // name would mean this class itself.
            var smaxAbvLfTransferDefinitionToDixon4 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvLfTransferDefinition();
            AbstractConfigProfile profileToDixon4 =
                _configProfileManager.Value.CreateProfileFromConfig(smaxAbvLfTransferDefinitionToDixon4.Transfer(targetDevice, source));

            var smaxAbvLfTransferDefinitionToDixon5 = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvLfTransferDefinition();

            // Both hops receive the same Dixon5 target device.
            return smaxAbvLfTransferDefinitionToDixon5.Transfer(targetDevice, profileToDixon4);
        }
    }

}
