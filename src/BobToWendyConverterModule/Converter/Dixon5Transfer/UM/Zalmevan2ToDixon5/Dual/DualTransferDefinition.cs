/*
 * Converts a Zalmevan2 dual monitor profile into a Dixon5 config in three stages: Zalmevan2 to
 * Dixon, Dixon to Dixon4, then Dixon4 to Dixon5. Before each next stage, a profile is rebuilt from
 * the intermediate config via the imported profile manager. The class is internal but exported to
 * MEF as an ITransferDefinition.
 */
using System;
using System.ComponentModel.Composition;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual;
using BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.Dual;
using BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.Dual;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2;
using Dixon5MonitorModule;
using FenbeRio;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Zalmevan2ToDixon5.Dual
{
    [Export(typeof(ITransferDefinition))]
    internal class DualTransferDefinition : AbstractTransferDefinition<Dixon5MonitorDevice, Zalmevan2MonitorDualProfile>
    {
        [Import] private Lazy<IConfigProfileManager> configProfileManager;

        public DualTransferDefinition() : base(51)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice,
            Zalmevan2MonitorDualProfile source)
        {
            var transfer = new Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual.DualTransferDefinition();
            // The cast selects the Transfer of the DixonMonitorDevice-typed base, so the call
            // binds to the Zalmevan2-to-Dixon conversion while still receiving the Dixon5 target
            // device.
            var dixonProfile = configProfileManager.Value.CreateProfileFromConfig(((AbstractTransferDefinition<DixonMonitorDevice, Zalmevan2MonitorDualProfile>)transfer).Transfer(targetDevice, source));

            var dixon4Transfer = new Converter.Dixon4Transfer.UM.DixonToDixon4.Dual.DualTransferDefinition();
            var dixon4Profile = configProfileManager.Value.CreateProfileFromConfig(dixon4Transfer.Transfer(targetDevice, dixonProfile));

            var dixon5Transfer = new Converter.Dixon5Transfer.UM.DixonToDixon5.Dual.DualTransferDefinition();
            return dixon5Transfer.Transfer(targetDevice, dixon4Profile);
        }
    }
}
