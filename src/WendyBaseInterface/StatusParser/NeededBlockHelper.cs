/*
 * Collects the block addresses a status element must receive, for either its active or its
 * inactive state. Each method keeps only the block-backed data sources, drops those without an
 * address, and returns the addresses lazily, so duplicates remain.
 */
using DravaRia.AtgCommunication;
using GenericUIModule.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace WendyBaseInterface.StatusParser
{
    public class NeededBlockHelper
    {
        public static IEnumerable<BlockAddress> GetNeededBlocksActive(AbstractStatusElement statusElement)
        {
            return statusElement.NeededDataSourcesActive.OfType<IBlockDataSource>()
                .Where(x => x.NeededBlock != null)
                .Select(x => x.NeededBlock);
        }
        public static IEnumerable<BlockAddress> GetNeededBlocksInactive(AbstractStatusElement statusElement)
        {
            return statusElement.NeededDataSourcesInactive.OfType<IBlockDataSource>()
                .Where(x => x.NeededBlock != null)
                .Select(x => x.NeededBlock);
        }
    }
}
