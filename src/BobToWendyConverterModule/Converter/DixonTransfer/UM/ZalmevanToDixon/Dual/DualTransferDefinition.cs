namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.ZalmevanToDixon.Dual
{
    using System;
    using System.ComponentModel.Composition;

    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.Device;

    using FenbeRio;

    using CommonProfileModule.ProfileZalmevan;
    using global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual;
    using global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual;

    /// <summary>
    /// Converter form <see cref="ZalmevanMonitorDualProfile"/> to <see cref="MonitorDualProfile"/>
    /// </summary>
    [Export(typeof(CommonDeviceInterface.Profile.ITransferDefinition))]
    internal class DualTransferDefinition : AbstractTransferDefinition<DixonMonitorDevice, ZalmevanMonitorDualProfile>
    {
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public DualTransferDefinition()
            : base(25)
        {
        }

        /// <summary>
        /// Dual profiles take the same route as speed profiles: Zalmevan to Zalmevan2, then Zalmevan2
        /// to Dixon.
        /// </summary>
        protected override IDeviceConfig TransferImpl(DixonMonitorDevice targetDevice, ZalmevanMonitorDualProfile source)
        {
            var transferZalmevanToZalmevan2 =
                new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual.DualTransferDefinition();
            // The intermediate profile must be rebuilt from config so the second converter
            // receives the Zalmevan2 profile type it expects.
            var IntermZalmevan2 =
                this.configProfileManager.Value.CreateProfileFromConfig(transferZalmevanToZalmevan2.Transfer(targetDevice, source));

            var transferZalmevan2ToDixon = 
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();
            return transferZalmevan2ToDixon.Transfer(targetDevice, IntermZalmevan2);
        }
    }
}
