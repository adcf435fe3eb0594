/*
 * Contract: CanCheck tells whether a block type is handled, and CheckTunableChanges judges a pair
 * of blocks.
 */
using DravaRia.AtgCommunication;
using DravaRia.TunableParameters;

namespace FenbeRio.ConfigDifference
{
    public interface IWhiteListEntry
    {
        TunableCheckResult CheckTunableChanges(AbstractBlock con1, AbstractBlock con2);

        bool CanCheck(AbstractBlock blk);
    }
}
