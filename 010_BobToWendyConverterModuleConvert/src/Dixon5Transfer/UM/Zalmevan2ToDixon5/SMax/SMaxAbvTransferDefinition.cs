using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibration;
using Dixon5MonitorModule;
using JalteRo.Profile.SMax.AbsoluteBearingVibration;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Zalmevan2ToDixon5.SMax
{
    /// <summary>
    /// This goes Zalmevan2 to Dixon, then Dixon to Dixon4, then Dixon4 to Dixon5, because there is
    /// no direct mapping.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition :
        AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxAbvProfile, Dixon5MonitorSMaxAbvProfile>
    {
        /// <summary>
        /// Set by MEF import, so it is only populated when the instance is composed and not when it
        /// is created with new.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon5MonitorModule.Dixon5MonitorDevice targetDevice,
            Zalmevan2MonitorSMaxAbvProfile source)
        {
            var ibd = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvTransferDefinition();
            // Each intermediate config becomes a profile again before it is passed to the next
            // step.
            var d1 = _configProfileManager.Value.CreateProfileFromConfig(ibd.Transfer(targetDevice, source));

            var idi = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition();
            var d2 = _configProfileManager.Value.CreateProfileFromConfig(idi.Transfer(targetDevice, d1));

            var did = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvTransferDefinition();
            return did.Transfer(targetDevice, d2);
        }
    }
}
