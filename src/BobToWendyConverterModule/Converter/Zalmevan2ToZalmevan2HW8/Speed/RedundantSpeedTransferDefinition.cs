/*
 * Exported through MEF as an ITransferDefinition, this class plugs the redundant speed profile
 * pair into the generic speed transfer base. Its only own step copies the redundant delta-RPM
 * block from source to destination.
 */
using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan2.Speed;
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Zalmevan2ToZalmevan2HW8.Speed
{
    [Export(typeof(ITransferDefinition))]
    public class RedundantSpeedTransferDefinition : AbstractSpeedTransferDefinition<Zalmevan2MonitorSpeedProfileRedundant, Zalmevan2MonitorSpeedHW8ProfileRedundant>
    {
        protected override void TransferDeltaRPM(Zalmevan2MonitorSpeedProfileRedundant src, Zalmevan2MonitorSpeedHW8ProfileRedundant dst)
        {
            // Either profile may be null here, and the delta-RPM copy is then skipped without
            // raising an error.
            if (dst != null && src != null)
            {
                Zalmevan2ToZalmevan2HW8TransferHelper.TransferDeltaRPM(src.DeltaRPMRedundant, dst.DeltaRPMRedundant);
            }
        }
    }
}
