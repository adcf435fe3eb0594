using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan;
using JalteRo.Profile;
using Dixon6MonitorModule;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.ZalmevanToDixon6.Dual
{
    /// <summary>
    /// DIXON EXPORT DEFINITON CLASS: Dual - Zalmevan => Dixon (UM)
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    class DualTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, ZalmevanMonitorDualProfile>
    {
        /// <summary>
        /// Filled by MEF, so the class only works when it is composed by the container, not when it
        /// is created directly.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public DualTransferDefinition() : base(95)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, ZalmevanMonitorDualProfile source)
        {
            //1. Convert Zalmevan To Zalmevan2
            var b2Transfer = new Converter.ZalmevanToZalmevan2.Dual.DualTransferDefinition();
            // The steps must run in generation order, because each one accepts only the profile
            // type made by the step before it.
            var b2Profile = configProfileManager.Value.CreateProfileFromConfig(b2Transfer.Transfer(targetDevice, source));

            //2. Convert Zalmevan2 To Dixon
            var dixonTransfer = new Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();
            var dixonProfile = configProfileManager.Value.CreateProfileFromConfig(dixonTransfer.Transfer(targetDevice, b2Profile));

            //3. Convert Dixon To Dixon4
            var dixon4Transfer = new Converter.Dixon4Transfer.UM.DixonToDixon4.Dual.DualTransferDefinition();
            // The Dual chain goes through Dixon4 and Dixon5, whereas the Speed chain goes straight
            // from Dixon to Dixon6.
            var dixon4Profile = configProfileManager.Value.CreateProfileFromConfig(dixon4Transfer.Transfer(targetDevice, dixonProfile));
            
            //Dixon 4 => Dixon 5
            var dixon5Transfer = new Converter.Dixon5Transfer.UM.Dixon4ToDixon5.Dual.DualTransferDefinition();
            var dixon5Profile = configProfileManager.Value.CreateProfileFromConfig(dixon5Transfer.Transfer(targetDevice, dixon4Profile));

            //Dixon 5 => Dixon 6
            //Can't use Microsoft CompositionContainer to get the transfer class - since this project depends on the transfering project
            var dixon6Transfer = new Converter.Dixon6Transfer.UM.Dixon5ToDixon6.Dual.DualTransferDefinition();
            // The final step returns its config as is, and no profile is built from it.
            return dixon6Transfer.Transfer(targetDevice, dixon5Profile);
        }
    }
}
