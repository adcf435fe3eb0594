/*
 * Builds block data sources that each read one bit of a 16-bit status entry for a numbered logic
 * item. Every source addresses the status block with first address part 41 and uses the same block
 * and slot choice, so the three factories differ only in the bit mask they pass.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;
using System;
using static PelraVia.DefaultDataDescriptions.BlockDataSourceHelper;

namespace DixonProfileModule.Common
{
    public static class LogicBlockDataSourceHelper
    {
        /// <summary>
        /// The index is 1-based, with 32 items per block: items 1 to 32 use block 1, and item 33
        /// uses block 2.
        /// </summary>
        private static byte GetLogicStatusIndex(int index)
        {
            return (byte)((index - 1) / 32 + 1);
        }

        public static BlockDataSource CreateLogicResultBDS(int index)
        {
            return CreateBlockDataSource<LogicBlockStatus, UInt16>(new BlockAddress(41, GetLogicStatusIndex(index), 0), blk => blk._Status[(index - 1) % 32], 2, 0x00008000);
        }

        public static BlockDataSource CreateLogicInput1BDS(int index)
        {
            return CreateBlockDataSource<LogicBlockStatus, UInt16>(new BlockAddress(41, GetLogicStatusIndex(index), 0), blk => blk._Status[(index - 1) % 32], 2, 0x00000001); //INPUT1
        }

        public static BlockDataSource CreateLogicInputNBDS(int index, int input)
        {
            // The mask is 1 shifted left by input, so input 3 gives 0x8.
            return CreateBlockDataSource<LogicBlockStatus, UInt16>(new BlockAddress(41, GetLogicStatusIndex(index), 0), blk => blk._Status[(index - 1) % 32], 2, (UInt32)1 << input); //INPUT N
        }
    }
}
