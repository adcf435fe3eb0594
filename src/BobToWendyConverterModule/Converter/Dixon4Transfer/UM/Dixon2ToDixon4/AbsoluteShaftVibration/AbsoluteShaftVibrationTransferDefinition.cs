/*
 * Builds a Dixon4 absolute shaft vibration config from a Dixon2 profile of the same kind. It is
 * exported to composition as an ITransferDefinition, and all the copying is done by
 * AbsoluteShaftVibrationTransferHelper.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using BrinoLia.ProfileDixon.AbsoluteShaftVibration;
using Dixon4MonitorModule;
using GalriLio.ProfileDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon4MonitorDevice, Dixon2AbsoluteShaftVibrationProfile>
    {
        public AbsoluteShaftVibrationTransferDefinition()
            : base(52) { }

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, Dixon2AbsoluteShaftVibrationProfile source)
        {
            // A new destination profile is created on every call, so no state carries over from
            // one transfer to the next.
            var destination = new Dixon4AbsoluteShaftVibrationProfile();

            return AbsoluteShaftVibrationTransferHelper.Transfer(targetDevice, destination, source);
        }
    }
}
