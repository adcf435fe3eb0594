/*
 * Handles the plain HW8 speed profile pairing and is exported through MEF as an
 * ITransferDefinition. Its delta-RPM hook copies both channels, DeltaRPM1 and DeltaRPM2, through
 * the base overload.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed
{
    [Export(typeof (ITransferDefinition))]
    public class SpeedTransferDefinition :
        AbstractSpeedTransferDefinition<Zalmevan2MonitorSpeedHW8Profile, DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8Profile>
    {
        protected override void TransferDeltaRPM(Zalmevan2MonitorSpeedHW8Profile src, DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8Profile dst)
        {
            Transfer(src.DeltaRPM1, dst.DeltaRPM1);
            Transfer(src.DeltaRPM2, dst.DeltaRPM2);
        }

        protected override void TransferDigitalInput(CommonProfileModule.Profile.Speed.SpeedDigitalInViewModel src, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst)
        {
            // The two external blocking functions exist only on the Zalmevan2 and Dixon
            // digital-input subtypes, so both casts must succeed.
            var srcDigitalIn = src as CommonProfileModule.ProfileZalmevan2.Speed.Zalmevan2SpeedDigitalInViewModel;
            var dstDigitalIn = dst as DixonProfileModule.ProfileDixon.Speed.DixonSpeedDigitalInViewModel;
            // If either cast fails, nothing is copied and no error is raised, so the blocking
            // functions keep their destination defaults.
            if (srcDigitalIn != null && dstDigitalIn != null)
            {
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(srcDigitalIn.ExternBlockingFctCh1, dstDigitalIn.ExternBlockingFctCh1);
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(srcDigitalIn.ExternBlockingFctCh2, dstDigitalIn.ExternBlockingFctCh2);
            }
        }
    }
}
