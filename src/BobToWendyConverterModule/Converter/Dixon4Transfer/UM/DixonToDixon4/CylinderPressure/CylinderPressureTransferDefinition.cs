/*
 * Converts a combined cylinder pressure profile to a Dixon4 config. A fresh Dixon4 profile is
 * created for each call and filled by CylinderPressureTransferHelper, which also builds the
 * returned config.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using Dixon4MonitorModule;
using GalriLio.ProfileDixon.CylinderPressureCombined;
using DixonProfileModule.ProfileDixon.CylinderPressureCombined;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.CylinderPressure
{
    [Export(typeof(ITransferDefinition))]
    public class CylinderPressureTransferDefinition : AbstractTransferDefinition<Dixon4MonitorDevice, CylinderPressureCombinedProfile>
    {
        public CylinderPressureTransferDefinition()
            : base(53) { }

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, CylinderPressureCombinedProfile source)
        {
            // The destination is created here, not inside the helper, so the helper only fills and
            // serializes a profile it is handed.
            var destination = new Dixon4CylinderPressureCombinedProfile();
            return CylinderPressureTransferHelper.Transfer(targetDevice, destination, source);
        }
    }
}
