/*
 * Base for converting Zalmevan2 SMax profiles to a Dixon4 monitor device. The source is limited to
 * AbstractZalmevan2SMaxProfile subtypes and the target to AbstractDixonSMaxProfile subtypes with a
 * parameterless constructor. Every derived definition passes 55 to the base constructor.
 */
using CommonProfileModule.ProfileZalmevan2.SMax;
using Dixon4MonitorModule;
using DixonProfileModule.ProfileDixon.SMax;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.Zalmevan2ToDixon4.SMax
{
    public abstract class AbstractSmaxTransferDefinition<Tsource, TTarget> :
        AbstractTransferDefinition<Dixon4MonitorDevice, Tsource>
        where Tsource : AbstractZalmevan2SMaxProfile
        where TTarget : AbstractDixonSMaxProfile, new()
    {
        public AbstractSmaxTransferDefinition()
            : base(55)
        { }
    }
}
