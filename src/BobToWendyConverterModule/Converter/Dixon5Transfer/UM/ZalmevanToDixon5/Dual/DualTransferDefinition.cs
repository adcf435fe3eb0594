/*
 * Produces a Dixon5 config from a Zalmevan dual profile by running four transfer definitions one
 * after another. After each of the first three steps, the config is turned back into a profile so
 * that it can serve as the source of the next step.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.ZalmevanToDixon5.Dual
{
    /// <summary>
    /// Zalmevan dual profiles reach Dixon5 through four steps: Zalmevan to Zalmevan2, Zalmevan2 to
    /// Dixon, Dixon to Dixon4, and Dixon4 to Dixon5.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    internal class DualTransferDefinition : AbstractTransferDefinition<
        Dixon5MonitorModule.Dixon5MonitorDevice,
        ZalmevanMonitorDualProfile
    >
    {
        /// <summary>
        /// This field is filled by MEF through Import, so it has a value only when the container
        /// composed this instance.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> configProfileManager;

        public DualTransferDefinition() : base(50)
        {
        }

        /// <summary>
        /// Every step passes the same target device. The names t1 to t4 and p1 to p3 follow the
        /// order of the steps: each p is the profile rebuilt from the config of the t with the same
        /// number.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon5MonitorModule.Dixon5MonitorDevice targetDevice,
            ZalmevanMonitorDualProfile source)
        {
            var t1 = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual.DualTransferDefinition();
            var p1 = configProfileManager.Value.CreateProfileFromConfig(t1.Transfer(targetDevice, source));
            var t2 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();
            var p2 = configProfileManager.Value.CreateProfileFromConfig(t2.Transfer(targetDevice, p1));
            var t3 = new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.Dual.DualTransferDefinition();
            var p3 = configProfileManager.Value.CreateProfileFromConfig(t3.Transfer(targetDevice, p2));
            // The final step uses the definition from the DixonToDixon5 namespace on the third
            // profile, and its config is returned without conversion.
            var t4 = new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.Dual.DualTransferDefinition();
            return t4.Transfer(targetDevice, p3);
        }
    }
}
