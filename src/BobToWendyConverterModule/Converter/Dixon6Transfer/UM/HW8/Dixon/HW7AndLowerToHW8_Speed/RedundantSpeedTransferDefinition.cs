/*
 * Redundant variant of the speed conversion: it fixes both sides to the redundant profile types
 * and copies the single DeltaRPMRedundant block. Its only profile-specific digital input is the
 * Bypass pin, copied through the helper used for basic settings.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon.Speed;
using ElroNor.Profile.SpeedHW8;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW7AndLowerToHW8_Speed
{
    [Export(typeof(ITransferDefinition))]
    public class RedundantSpeedTransferDefinition 
        : AbstractSpeedTransferDefinition<MonitorSpeedProfileRedundant, Dixon6MonitorSpeedHW8RedundantProfile>
    {
        protected override void TransferDeltaRPM(MonitorSpeedProfileRedundant src, Dixon6MonitorSpeedHW8RedundantProfile dst)
        {
            Transfer(src.DeltaRPMRedundant, dst.DeltaRPMRedundant);
        }

        protected override void TransferDigitalInput(SpeedDigitalInViewModel src, SpeedDigitalInViewModel dst)
        {
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Bypass, dst.Bypass);
        }
    }
}
