/*
 * Converts an older SMax relative shaft vibration LF profile into a Dixon5 monitor config in two
 * hops, going through the Dixon4 format. The Dixon4 hop's config is turned back into a profile by
 * the imported config profile manager, because the Dixon4-to-Dixon5 hop only accepts a profile.
 */
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using JalteRo.Profile.SMax.RelativeShaftVibrationLF;
using Dixon5MonitorModule;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF.MonitorSMaxRsvLfProfile, Dixon5MonitorSMaxRsvLfProfile>
    {
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF.MonitorSMaxRsvLfProfile source)
        {
            var smaxRsvLfTransferDefinitionToDixon4 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvLfTransferDefinition();
            // Transfer gives a config, not a profile, so the profile is rebuilt here. The Dixon5
            // device also serves as the target for the Dixon4 hop.
            AbstractConfigProfile profileToDixon4 =
                _configProfileManager.Value.CreateProfileFromConfig(smaxRsvLfTransferDefinitionToDixon4.Transfer(targetDevice, source));

            var smaxRsvLfTransferDefinitionToDixon5 = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvLfTransferDefinition();

            return smaxRsvLfTransferDefinitionToDixon5.Transfer(targetDevice, profileToDixon4);
        }
    }

}
