/*
 * Exported through MEF as an ITransferDefinition for the standard speed profile pair, this class
 * copies both delta-RPM channel blocks through the shared helper.
 */
using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan2.Speed;
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Zalmevan2ToZalmevan2HW8.Speed
{
    [Export(typeof(ITransferDefinition))]
    public class SpeedTransferDefinition : AbstractSpeedTransferDefinition<Zalmevan2MonitorSpeedProfile, Zalmevan2MonitorSpeedHW8Profile>
    {
        protected override void TransferDeltaRPM(Zalmevan2MonitorSpeedProfile src, Zalmevan2MonitorSpeedHW8Profile dst)
        {
            // Unlike the redundant variant, neither profile is null-checked here, so a null src or
            // dst throws. Each channel maps to its own counterpart.
            Zalmevan2ToZalmevan2HW8TransferHelper.TransferDeltaRPM(src.DeltaRPM1, dst.DeltaRPM1);
            Zalmevan2ToZalmevan2HW8TransferHelper.TransferDeltaRPM(src.DeltaRPM2, dst.DeltaRPM2);
        }
    }
}
