/*
 * Exported through MEF as an ITransferDefinition, this converts the redundant HW8 speed profile
 * into the Dixon6 redundant profile. To the shared base transfer it adds the bypass input and the
 * single redundant delta-RPM block.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using ElroNor.Profile.SpeedHW8;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed
{
    [Export(typeof(ITransferDefinition))]
    public class RedundantSpeedTransferDefinition : AbstractSpeedTransferDefinition<MonitorSpeedHW8ProfileRedundant, Dixon6MonitorSpeedHW8RedundantProfile>
    {

        protected override void TransferDeltaRPM(MonitorSpeedHW8ProfileRedundant src, Dixon6MonitorSpeedHW8RedundantProfile dst)
        {
            Transfer(src.DeltaRPMRedundant, dst.DeltaRPMRedundant);
        }
        protected override void TransferDigitalInput(SpeedDigitalInViewModel src, SpeedDigitalInViewModel dst)
        {
            // The bypass pin assignment is the only input specific to this variant.
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Bypass, dst.Bypass);

        }
    }
}
