/*
 * Converts an older SMax relative shaft vibration profile into a Dixon5 monitor config by running
 * it through the Dixon4 transfer and then the Dixon4-to-Dixon5 transfer. The intermediate config
 * is rebuilt into a profile by the imported config profile manager between the two hops.
 */
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using JalteRo.Profile.SMax.RelativeShaftVibration;
using Dixon5MonitorModule;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration.MonitorSMaxRsvProfile, Dixon5MonitorSMaxRsvProfile>
    {
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration.MonitorSMaxRsvProfile source)
        {
            // Named with global:: and its full namespace because SMaxRsvTransferDefinition in this
            // namespace is this class.
            var smaxRsvTransferDefinitionToDixon4 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvTransferDefinition();
            AbstractConfigProfile profileToDixon4 =
                _configProfileManager.Value.CreateProfileFromConfig(smaxRsvTransferDefinitionToDixon4.Transfer(targetDevice, source));

            var smaxRsvTransferDefinitionToDixon5 = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvTransferDefinition();

            // Any exception from either hop passes straight to the caller.
            return smaxRsvTransferDefinitionToDixon5.Transfer(targetDevice, profileToDixon4);
        }
    }
}
