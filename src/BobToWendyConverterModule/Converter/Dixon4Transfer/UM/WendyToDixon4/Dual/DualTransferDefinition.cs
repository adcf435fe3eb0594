using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using Dixon4MonitorModule;
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan2;
using DixonProfileModule.ProfileDixon.Dual;
using System;
using System.ComponentModel.Composition;
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using FenbeRio;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.WendyToDixon4.Dual
{
    /// <summary>
    /// Converts a Wendy dual profile for a Dixon4 device through four chained conversions: Wendy to
    /// Zalmevan, Zalmevan to Zalmevan2, Zalmevan2 to Dixon, then Dixon to Dixon4.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    class DualTransferDefinition : AbstractTransferDefinition<Dixon4MonitorDevice, WendyMonitorDualProfile>
    {
        public DualTransferDefinition()
            : base(46) { }

        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, WendyMonitorDualProfile source)
        {
            var transfer = new global::BobToWendyConverterModule.Converter.WendyToZalmevan.Dual.DualTransferDefinition();
            // The config from each intermediate step is turned back into a profile, because the
            // next definition takes a profile as its source. Every step is given the same Dixon4
            // target device.
            AbstractConfigProfile zalmevanProfile = configProfileManager.Value.CreateProfileFromConfig(transfer.Transfer(targetDevice, source));

            var transfer1 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual.DualTransferDefinition();
            AbstractConfigProfile zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(transfer1.Transfer(targetDevice, zalmevanProfile));

            var transfer2 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();
            // This profile comes from the Zalmevan2-to-Dixon step, whatever its name says.
            // Reordering these steps would hand a definition a source type it was not written for.
            AbstractConfigProfile dixon4Profile = configProfileManager.Value.CreateProfileFromConfig(transfer2.Transfer(targetDevice, zalmevan2Profile));

            var transfer3 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.Dual.DualTransferDefinition();
            return transfer3.Transfer(targetDevice, dixon4Profile);
        }
    }
}
