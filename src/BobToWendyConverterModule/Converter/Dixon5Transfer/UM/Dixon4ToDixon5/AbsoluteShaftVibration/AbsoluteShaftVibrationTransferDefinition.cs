/*
 * Maps a Dixon4 absolute shaft vibration profile onto a new Dixon5 profile. It reuses the transfer
 * helper from the Dixon2-to-Dixon4 namespace and returns the config that helper produces.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using Dixon5MonitorModule;
using JalteRo.Profile.AbsoluteShaftVibration;
using GalriLio.ProfileDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<
        Dixon5MonitorDevice,
        Dixon4AbsoluteShaftVibrationProfile
    >
    {
        public AbsoluteShaftVibrationTransferDefinition() : base(63)
        {
        }

        protected override IDeviceConfig TransferImpl(
            Dixon5MonitorDevice targetDevice,
            Dixon4AbsoluteShaftVibrationProfile source)
        {
            // A new target profile is made on every call, so nothing carries over from one
            // transfer to the next.
            Dixon5AbsoluteShaftVibrationProfile target = new();
            return
                Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferHelper.Transfer(
                    targetDevice,
                    target,
                    source
                );
        }
    }
}
