/*
 * Adapts the generic speed converter to Zalmevan2-to-HW8 Dixon profiles by overriding only the
 * delta RPM and digital input steps; everything else comes from AbstractSpeedTransferDefinition.
 * The single-speed class copies two delta RPM blocks and the channel blocking functions. The
 * redundant class copies one redundant delta RPM block and the bypass input.
 */
namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW7AndLowerToHW8_Speed
{
    using System.ComponentModel.Composition;

    using CommonProfileModule.ProfileZalmevan2.Speed;
    using DixonProfileModule.ProfileDixon.SpeedHW8;

    /// <summary>
    /// Convert from <see cref="Zalmevan2MonitorSpeedProfile"/> to <see cref="MonitorSpeedHW8Profile"/>
    /// </summary>
    [Export(typeof(CommonDeviceInterface.Profile.ITransferDefinition))]
    public class SpeedTransferDefinition
        : AbstractSpeedTransferDefinition<
            CommonProfileModule.ProfileZalmevan2.Speed.Zalmevan2MonitorSpeedProfile,
            DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8Profile>
    {
        protected override void TransferDeltaRPM(Zalmevan2MonitorSpeedProfile src, MonitorSpeedHW8Profile dst)
        {
            Transfer(src.DeltaRPM1, dst.DeltaRPM1);
            Transfer(src.DeltaRPM2, dst.DeltaRPM2);
        }
        protected override void TransferDigitalInput(CommonProfileModule.Profile.Speed.SpeedDigitalInViewModel src, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst)
        {
            // Both casts use as, so if either view model is not the specific Zalmevan2 or Dixon
            // type, the condition below is false and no digital input is copied, without any
            // error.
            var zalmevan2Input = src as Zalmevan2SpeedDigitalInViewModel;
            var dixonInput = dst as DixonProfileModule.ProfileDixon.Speed.DixonSpeedDigitalInViewModel;
            if (zalmevan2Input != null && dixonInput != null)
            {
                // Only the extern blocking functions of channels 1 and 2 are copied in this
                // override.
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(zalmevan2Input.ExternBlockingFctCh1, dixonInput.ExternBlockingFctCh1);
                WendyToZalmevanTransferHelper.TransferDigitalInInternal(zalmevan2Input.ExternBlockingFctCh2, dixonInput.ExternBlockingFctCh2);
            }
        }
    }

    /// <summary>
    /// Convert from <see cref="Zalmevan2MonitorSpeedProfileRedundant"/> to <see cref="MonitorSpeedHW8ProfileRedundant"/>
    /// </summary>
    [Export(typeof(CommonDeviceInterface.Profile.ITransferDefinition))]
    public class RedundantSpeedTransferDefinition
        : AbstractSpeedTransferDefinition<
            CommonProfileModule.ProfileZalmevan2.Speed.Zalmevan2MonitorSpeedProfileRedundant,
            DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8ProfileRedundant>
    {
        protected override void TransferDeltaRPM(Zalmevan2MonitorSpeedProfileRedundant src, MonitorSpeedHW8ProfileRedundant dst)
        {
            Transfer(src.DeltaRPMRedundant, dst.DeltaRPMRedundant);
        }

        protected override void TransferDigitalInput(CommonProfileModule.Profile.Speed.SpeedDigitalInViewModel src, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst)
        {
            // Works on the base view model types directly, so no cast is needed; only the Bypass
            // input is copied.
            WendyToZalmevanTransferHelper.TransferDigitalInInternal(src.Bypass, dst.Bypass);
        }
    }
}
