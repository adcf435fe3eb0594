/*
 * Converts a Wendy dual monitor profile into a Dixon5 monitor config by chaining five existing
 * transfer definitions. Each of the first four hops returns a config, which the imported config
 * profile manager turns back into a profile for the next hop. The last hop's config is returned
 * unchanged. Every hop receives the same Dixon5 target device. The class has no access modifier,
 * so it is internal, yet it is still exported to the container as an ITransferDefinition.
 */
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.Profile;
using Dixon5MonitorModule;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.WendyToDixon5.Dual
{
    [Export(typeof(ITransferDefinition))]
    class DualTransferDefinition : AbstractTransferDefinition<Dixon5MonitorDevice, WendyMonitorDualProfile>
    {
        /// <summary>
        /// Read only through Value, which builds the manager once and reuses it for all four
        /// rebuilds.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;
        public DualTransferDefinition() : base(49)
        {

        }
        /// <summary>
        /// The Dual chain has one more hop than the SMax chain: Wendy to Zalmevan, Zalmevan to
        /// Zalmevan2, Zalmevan2 to Dixon, Dixon to Dixon4, then to Dixon5. Each step consumes the
        /// previous step's output type.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, WendyMonitorDualProfile source)
        {
            // Fully qualified because DualTransferDefinition is also this class's own name; an
            // unqualified new here would construct this class again.
            var dualTransferDefinitionToWendy2 = new global::BobToWendyConverterModule.Converter.WendyToZalmevan.Dual.DualTransferDefinition();
            AbstractConfigProfile profileWendy2 = configProfileManager.Value.CreateProfileFromConfig(dualTransferDefinitionToWendy2.Transfer(targetDevice, source));

            var dualTransferDefinitionToZalmevan2 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual.DualTransferDefinition();
            AbstractConfigProfile profileZalmevan2 = configProfileManager.Value.CreateProfileFromConfig(dualTransferDefinitionToZalmevan2.Transfer(targetDevice, profileWendy2));

            var dualTransferDefinitionToDixon = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();
            AbstractConfigProfile profileDixon = configProfileManager.Value.CreateProfileFromConfig(dualTransferDefinitionToDixon.Transfer(targetDevice, profileZalmevan2));

            var dualTransferDefinitionToDixon4 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.Dual.DualTransferDefinition();
            AbstractConfigProfile profileToDixon4 = configProfileManager.Value.CreateProfileFromConfig(dualTransferDefinitionToDixon4.Transfer(targetDevice, profileDixon));

            // The last hop already yields the config to return, so no rebuild follows it.
            var dualTransferDefinitionToDixon5 = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.Dual.DualTransferDefinition();

            return dualTransferDefinitionToDixon5.Transfer(targetDevice, profileToDixon4);
        }
    }
}
