using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using Dixon4MonitorModule;
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan2;
using DixonProfileModule.ProfileDixon;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.ZalmevanToDixon4.Dual
{
    /// <summary>
    /// Converts a Zalmevan dual profile for a Dixon4 device by chaining three existing conversions:
    /// Zalmevan to Zalmevan2, Zalmevan2 to Dixon, then Dixon to Dixon4.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    class DualTransferDefinition : AbstractTransferDefinition<Dixon4MonitorDevice, ZalmevanMonitorDualProfile>
    {
        public DualTransferDefinition()
            : base(47) { }

        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, ZalmevanMonitorDualProfile source)
        {
            var transfer = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual.DualTransferDefinition();
            // Each step returns a device config, so the profile manager rebuilds a profile from it
            // before the next step can read it. The order matters because each step's source type
            // is the previous step's output.
            AbstractConfigProfile zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(transfer.Transfer(targetDevice, source));

            var transfer1 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();
            // Despite its name, dixon4Profile holds the Zalmevan2-to-Dixon result. It is the input
            // to the last step.
            AbstractConfigProfile dixon4Profile = configProfileManager.Value.CreateProfileFromConfig(transfer1.Transfer(targetDevice, zalmevan2Profile));

            var transfer2 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.Dual.DualTransferDefinition();
            // The final step's config is returned as it stands, without being turned back into a
            // profile.
            return transfer2.Transfer(targetDevice, dixon4Profile);
        }
    }
}
