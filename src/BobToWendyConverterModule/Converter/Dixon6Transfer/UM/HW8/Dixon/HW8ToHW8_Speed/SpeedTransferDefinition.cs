/*
 * Exported through MEF as an ITransferDefinition, this converts the non-redundant HW8 speed
 * profile into the Dixon6 non-redundant profile. To the shared base transfer it adds one delta-RPM
 * block per channel and the per-channel external blocking inputs.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using ElroNor.Profile.Speed;
using ElroNor.Profile.SpeedHW8;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed
{
    [Export(typeof(ITransferDefinition))]
    public class SpeedTransferDefinition : AbstractSpeedTransferDefinition<MonitorSpeedHW8Profile, Dixon6MonitorSpeedHW8Profile>
    {
        protected override void TransferDeltaRPM(MonitorSpeedHW8Profile src, Dixon6MonitorSpeedHW8Profile dst)
        {
            // Each channel's delta-RPM block is copied separately through the base class Transfer
            // overload.
            Transfer(src.DeltaRPM1, dst.DeltaRPM1);
            Transfer(src.DeltaRPM2, dst.DeltaRPM2);
        }

        protected override void TransferDigitalInput(SpeedDigitalInViewModel src, SpeedDigitalInViewModel dst)
        {
            // The `as` casts give null for other view-model types. The blocking inputs for both
            // channels are copied only when the source and destination are both of the expected
            // non-redundant types; otherwise nothing is copied.
            DixonSpeedDigitalInViewModel srcMon = src as DixonSpeedDigitalInViewModel;
            Dixon6SpeedDigitalInNonRedundantViewModel dstMon = dst as Dixon6SpeedDigitalInNonRedundantViewModel;
            if (srcMon != null && dstMon != null)
            {
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(srcMon.ExternBlockingFctCh1, dstMon.ExternBlockingFctCh1);
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(srcMon.ExternBlockingFctCh2, dstMon.ExternBlockingFctCh2);
            }
        }
    }
}
