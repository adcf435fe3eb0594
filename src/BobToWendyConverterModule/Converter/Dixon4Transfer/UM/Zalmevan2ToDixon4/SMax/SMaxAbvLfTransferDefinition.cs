/*
 * Converts a Zalmevan2 SMax ABV LF profile to Dixon4 in two hops. The Zalmevan2-to-Dixon
 * definition produces a config, the imported profile manager rebuilds a Dixon-side profile from
 * it, and the Dixon-to-Dixon4 SMax ABV LF definition turns that profile into the returned config.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibrationLF;
using Dixon4MonitorModule;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using Zalmevan2ToDixonSMaxAbvLfTransferDefinition = BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvLfTransferDefinition;
using DixonToDixon4SMaxAbvLfTransferDefinition = BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvLfTransferDefinition;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Zalmevan2ToDixon4.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class
        SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<Zalmevan2MonitorSMaxAbvLfProfile,
            Dixon4MonitorSMaxAbvLfProfile>
    {
        /// <summary>
        /// Filled in by composition and resolved only when TransferImpl first reads `.Value`.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice,
            Zalmevan2MonitorSMaxAbvLfProfile source)
        {
            // Both intermediate definitions are created with `new`, not through composition, so
            // they get no imports injected.
            var smaxAbvLfTransfer = new Zalmevan2ToDixonSMaxAbvLfTransferDefinition();
            var transferredConfig = smaxAbvLfTransfer.Transfer(targetDevice, source);
            // The intermediate config is turned back into a profile because the second definition
            // accepts a profile, not a config.
            var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(transferredConfig);
            var dixon4SMaxAbvLfTransfer = new DixonToDixon4SMaxAbvLfTransferDefinition();
            return dixon4SMaxAbvLfTransfer.Transfer(targetDevice, dixonProfile);
        }
    }
}
