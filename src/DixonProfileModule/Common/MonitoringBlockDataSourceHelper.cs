/*
 * Builds block data sources for numbered monitoring items: three read single status bits from
 * 16-bit entries with first address part 42, and four read float threshold fields from blocks with
 * first address part 51. Status and threshold blocks use different per-block counts, so each kind
 * has its own index helper, and all the index arithmetic expects 1-based item numbers.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;
using System;
using static PelraVia.DefaultDataDescriptions.BlockDataSourceHelper;

namespace DixonProfileModule.Common
{
    public static class MonitoringBlockDataSourceHelper
    {
        /// <summary>
        /// A single shared instance supplies the status bit masks that the three status factories
        /// pass on.
        /// </summary>
        private static MonitorStateConst monitorStateConst = new MonitorStateConst();
        /// <summary>
        /// There are 32 status entries per block: item 32 gives block 1, slot 31, and item 33 gives
        /// block 2, slot 0.
        /// </summary>
        private static byte GetMonitoringStatusIndex(int index)
        {
            return (byte)((index - 1) / 32 + 1);
        }
        public static BlockDataSource CreateMonitoringSupprActiveBDS(int index)
        {
            // The status factories choose the same entry and differ only in which mask constant
            // they take from monitorStateConst.
            return CreateBlockDataSource<MonitoringStatus, UInt16>(new BlockAddress(42, GetMonitoringStatusIndex(index), 0), blk => blk._Status[(index - 1) % 32], 2, monitorStateConst.STATUS_MON_SUPPR_ACTIVE);
        }

        public static BlockDataSource CreateMonitoringNokBDS(int index)
        {
            return CreateBlockDataSource<MonitoringStatus, UInt16>(new BlockAddress(42, GetMonitoringStatusIndex(index), 0), blk => blk._Status[(index - 1) % 32], 2, monitorStateConst.STATUS_MON_IS_NOK);
        }

        public static BlockDataSource CreateMonitoringLatchActiveBDS(int index)
        {
            return CreateBlockDataSource<MonitoringStatus, UInt16>(new BlockAddress(42, GetMonitoringStatusIndex(index), 0), blk => blk._Status[(index - 1) % 32], 2, monitorStateConst.STATUS_MON_LATCH_ACTIVE);
        }

        /// <summary>
        /// There are 40 threshold settings per block, unlike the 32 status entries: item 41 gives
        /// block 2 and entry (41 - 1) % 40 = 0.
        /// </summary>
        private static byte GetThresholdValueBlockIndex(int index)
        {
            return (byte)((index - 1) / 40 + 1);
        }

        public static BlockDataSource CreateUpperLimitValueBDS(int index)
        {
            // No mask argument is given, so the source reads the whole float field of the selected
            // threshold setting rather than a bit.
            return PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(new BlockAddress(51, GetThresholdValueBlockIndex(index), 0), blk => blk._ThresholdSettings[(index - 1) % 40]._UpperLimitValue);
        }

        public static BlockDataSource CreateUpperHysteresisValueBDS(int index)
        {
            return PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(new BlockAddress(51, GetThresholdValueBlockIndex(index), 0), blk => blk._ThresholdSettings[(index - 1) % 40]._UpperHysteresisValue);
        }

        public static BlockDataSource CreateLowerLimitValueBDS(int index)
        {
            return PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(new BlockAddress(51, GetThresholdValueBlockIndex(index), 0), blk => blk._ThresholdSettings[(index - 1) % 40]._LowerLimitValue);
        }

        public static BlockDataSource CreateLowerHysteresisValueBDS(int index)
        {
            // The same block and entry arithmetic as the other threshold factories is used, so all
            // four fields of one item come from the same setting.
            return PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(new BlockAddress(51, GetThresholdValueBlockIndex(index), 0), blk => blk._ThresholdSettings[(index - 1) % 40]._LowerHysteresisValue);
        }
    }
}
