/*
 * Converts a Zalmevan2 SMax relative shaft vibration profile into a Dixon4 config in two steps.
 * The Zalmevan2-to-Dixon step yields a config, the imported profile manager rebuilds it as a
 * profile, and the Dixon-to-Dixon4 step converts that profile. The Dixon4 target device is passed
 * to both steps, and both converters are created fresh on each call.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibration;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Zalmevan2ToDixon4.SMax
{
    /// <summary>
    /// Exported as ITransferDefinition for MEF discovery; converts Zalmevan2 SMax relative shaft
    /// vibration profiles to Dixon4 via the Dixon format.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibration.Zalmevan2MonitorSMaxRsvProfile, Dixon4MonitorSMaxRsvProfile>
    {
        /// <summary>
        /// Injected by MEF; the Lazy wrapper defers creating the manager until TransferImpl first
        /// reads Value.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorModule.Dixon4MonitorDevice targetDevice, CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibration.Zalmevan2MonitorSMaxRsvProfile source)
        {
            DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvTransferDefinition intermediate = new DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvTransferDefinition();
            var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(intermediate.Transfer(targetDevice, source));
            Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvTransferDefinition final = new Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvTransferDefinition();
            // Whatever the final converter returns is returned unchanged.
            return final.Transfer(targetDevice, dixonProfile);
        }
    }
}
