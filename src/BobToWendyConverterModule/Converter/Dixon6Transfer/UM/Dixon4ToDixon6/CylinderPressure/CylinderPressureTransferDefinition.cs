/*
 * Maps a Dixon4 combined cylinder pressure profile onto a new Dixon6 combined profile through the
 * shared cylinder pressure helper.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using Dixon6MonitorModule;
using ElroNor.Profile.CylinderPressureCombined;
using GalriLio.ProfileDixon.CylinderPressureCombined;
using BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.CylinderPressure;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.CylinderPressure
{
    [Export(typeof(ITransferDefinition))]
    public class CylinderPressureTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice,
        GalriLio.ProfileDixon.CylinderPressureCombined.Dixon4CylinderPressureCombinedProfile>
    {
        public CylinderPressureTransferDefinition() : base(73)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, Dixon4CylinderPressureCombinedProfile source)
        {
            var target = new Dixon6CylinderPressureCombinedProfile();
            // The helper gets a freshly created, empty Dixon6 profile as its target, together with
            // the device and the source, and its result is returned unchanged.
            return CylinderPressureTransferHelper.Transfer(targetDevice, target, source);
        }
    }
}
