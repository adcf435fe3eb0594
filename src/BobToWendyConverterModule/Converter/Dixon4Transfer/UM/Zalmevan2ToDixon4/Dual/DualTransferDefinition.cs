/*
 * Chains two dual-monitor converters for a Dixon4 device: first Zalmevan2 to Dixon, then Dixon to
 * Dixon4. Between them, the imported profile manager rebuilds the first step's config as a Dixon
 * profile so the second step can read it.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2;
using Dixon4MonitorModule;
using GalriLio.ProfileDixon.Dual;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Zalmevan2ToDixon4.Dual
{
    /// <summary>
    /// Exported for MEF discovery; converts Zalmevan2 dual monitor profiles to Dixon4 in two steps
    /// through the Dixon format.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    class DualTransferDefinition : AbstractTransferDefinition<Dixon4MonitorDevice, Zalmevan2MonitorDualProfile>
    {
        /// <summary>
        /// MEF fills this field when it composes the exported instance. If the class is built
        /// directly with new, the field stays null and TransferImpl fails when it reads Value.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public DualTransferDefinition()
            : base(48)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, Zalmevan2MonitorDualProfile source)
        {
            var intermediate = new DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();
            // The Dixon4 target device is handed to the intermediate Dixon converter as well as to
            // the final step.
            var dixonProfile = configProfileManager.Value.CreateProfileFromConfig(intermediate.Transfer(targetDevice, source));
            var final = new Dixon4Transfer.UM.DixonToDixon4.Dual.DualTransferDefinition();
            return final.Transfer(targetDevice, dixonProfile);
        }
    }
}
