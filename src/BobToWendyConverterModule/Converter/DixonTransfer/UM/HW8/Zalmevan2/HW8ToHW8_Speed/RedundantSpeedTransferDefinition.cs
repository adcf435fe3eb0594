/*
 * Handles the redundant HW8 speed profile pairing and is exported through MEF as an
 * ITransferDefinition. Its delta-RPM hook copies the single redundant block. Its digital-input
 * hook adds only the Bypass function, using the Wendy helper rather than the Zalmevan2 helper used
 * for the common inputs.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed
{
    [Export(typeof(ITransferDefinition))]
    public class RedundantSpeedTransferDefinition:
        AbstractSpeedTransferDefinition<Zalmevan2MonitorSpeedHW8ProfileRedundant, DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8ProfileRedundant>
    {
        protected override void TransferDeltaRPM(Zalmevan2MonitorSpeedHW8ProfileRedundant src, DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8ProfileRedundant dst)
        {
            Transfer(src.DeltaRPMRedundant, dst.DeltaRPMRedundant);
        }

        protected override void TransferDigitalInput(CommonProfileModule.Profile.Speed.SpeedDigitalInViewModel src, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst)
        {
        	WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Bypass, dst.Bypass);
        }
    }
}
