/*
 * Generic base for transfers from SMax profiles onto a Dixon6 monitor device; it fixes the device
 * type, passes the source profile type to AbstractTransferDefinition, and adds no transfer logic
 * of its own.
 */
using Dixon6MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.SMax
{
    public abstract class AbstractSmaxTransferDefinition<Tsource, TTarget>
        : AbstractTransferDefinition
            < Dixon6MonitorDevice
            , Tsource
            >
        where Tsource : DixonProfileModule.ProfileDixon.SMax.AbstractDixonSMaxProfile
        where TTarget : DixonProfileModule.ProfileDixon.SMax.AbstractDixonSMaxProfile, new()
    {
        protected AbstractSmaxTransferDefinition() : base(98)
        {
        }

    }
}
