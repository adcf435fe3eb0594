/*
 * Converts a Dixon4 dual monitor profile into a Dixon6 config by chaining the Dixon4 to Dixon5 and
 * Dixon5 to Dixon6 dual definitions. The intermediate Dixon5 config is rebuilt as a profile in
 * between.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.Dual
{
    [Export(typeof (ITransferDefinition))]
    internal class DualTransferDefinition : AbstractTransferDefinition<Dixon6MonitorModule.Dixon6MonitorDevice,
        GalriLio.ProfileDixon.Dixon4MonitorDualProfile>
    {
        /// <summary>
        /// MEF fills this import when composition creates the instance. It has no initializer, so
        /// it stays null if the class is built with new outside composition.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager;

        public DualTransferDefinition() : base(98)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice,
            GalriLio.ProfileDixon.Dixon4MonitorDualProfile source)
        {
            var transferDefinition = new Dixon5Transfer.UM.Dixon4ToDixon5.Dual.DualTransferDefinition();
            // Converting the config back into a profile here is required because the Dixon5 to
            // Dixon6 definition takes a profile.
            var dixon5Config = _configProfileManager.Value.CreateProfileFromConfig(transferDefinition.Transfer(targetDevice, source));
            var dixon6TransferDef = new Dixon6Transfer.UM.Dixon5ToDixon6.Dual.DualTransferDefinition();
            return dixon6TransferDef.Transfer(targetDevice, dixon5Config);
        }
    }
}
