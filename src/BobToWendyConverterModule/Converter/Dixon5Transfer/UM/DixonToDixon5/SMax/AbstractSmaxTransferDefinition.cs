/*
 * Fixes the target device of every SMax transfer to Dixon5MonitorDevice and the source to an SMax
 * profile, and passes 85 to the base constructor.
 */
using Dixon5MonitorModule;
using DixonProfileModule.ProfileDixon.SMax;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.DixonToDixon5.SMax
{
    public abstract class AbstractSmaxTransferDefinition<Tsource, TTarget> : AbstractTransferDefinition<Dixon5MonitorDevice, Tsource>
        where TTarget : AbstractDixonSMaxProfile, new() where Tsource : AbstractDixonSMaxProfile
    {
        public AbstractSmaxTransferDefinition() : base(85) { }
    }
}
