/*
 * Non-redundant variant of the speed conversion: it copies the two delta-RPM blocks, DeltaRPM1 and
 * DeltaRPM2, and the two external blocking-function pins as its profile-specific digital inputs.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon.Speed;
using ElroNor.Profile.SpeedHW8;
using ElroNor.Profile.Speed;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW7AndLowerToHW8_Speed
{
    [Export(typeof(ITransferDefinition))]
    public class SpeedTransferDefinition 
        : AbstractSpeedTransferDefinition<MonitorSpeedProfile, Dixon6MonitorSpeedHW8Profile>
    {
        protected override void TransferDeltaRPM(MonitorSpeedProfile src, Dixon6MonitorSpeedHW8Profile dst)
        {
            Transfer(src.DeltaRPM1, dst.DeltaRPM1);
            Transfer(src.DeltaRPM2, dst.DeltaRPM2);
        }

        protected override void TransferDigitalInput(SpeedDigitalInViewModel src, SpeedDigitalInViewModel dst)
        {
            // The blocking pins are copied only when both view models are these subtypes;
            // otherwise the hook does nothing and only the common pins reach the destination.
            if (src is DixonSpeedDigitalInViewModel scr && dst is Dixon6SpeedDigitalInNonRedundantViewModel dest)
            {
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(scr.ExternBlockingFctCh1, dest.ExternBlockingFctCh1);
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(scr.ExternBlockingFctCh2, dest.ExternBlockingFctCh2);
            }
        }
    }
}
