/*
 * Decodes a fixed-width, zero-padded UTF-8 text field from a received block. HandleStatusUpdata
 * matches the block against the configured address, strips the header, bounds-checks Offset +
 * Lenght, and returns the text up to the first NUL. Another address gives UnknownData with an
 * empty string. A malformed block, a short payload or a type other than 0x02 gives Failed.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using ByteSerializer;
using WendyBaseInterface;
using BsonParser;
using GenericUIModule.ViewModels;
using DravaRia.AtgCommunication;


namespace WendyBaseInterface.StatusParser
{
    public class TextBlockDataSource : ITextDataSource, IBlockDataSource
    {
        protected static int HeaderLen = ByteSerializer.ByteSerializer.ByteLength(new BlockHeader());
        private BlockDataSource blkDS;

        private BlockAddress _neededBlock;
        public BlockAddress NeededBlock
        {
            get {
                return _neededBlock; 
            }
        }

        public TextBlockDataSource(BlockDataSource blkDS)
        {
            this.blkDS = blkDS;
            if (blkDS != null)
            {
                _neededBlock = new BlockAddress(blkDS.Component, blkDS.Index);
            }
        }

        public DataStateEnum HandleStatusUpdata(out string value, object newState)
        {
            AbstractBlock internBlk = newState as AbstractBlock;
            if (blkDS != null && blkDS.Index == internBlk.Index && blkDS.Component == internBlk.ComponentAddr)
            {
                if (internBlk is MalformedBlock)
                {
                    value = "";
                    return DataStateEnum.Failed;
                }
                // With the header removed, Offset counts from the start of the block's payload.
                byte[] bytes = internBlk.GetBlockBytes().Skip(HeaderLen).ToArray();
                if (blkDS.ScrDataType == 0x02)
                {
                    // e.g. Offset 4 with Lenght 16 needs a payload of at least 20 bytes.
                    if ((blkDS.Offset + blkDS.Lenght) > bytes.Length)
                    {
                        value = "";
                        return DataStateEnum.Failed;
                    }
                    // Decoding comes before truncation: the bytes A, B, 0, 0 with Lenght 4 decode
                    // to four characters, and TakeWhile stops at the first NUL, giving "AB".
                    value = Encoding.UTF8.GetString(bytes, blkDS.Offset, blkDS.Lenght).TakeWhile(x => x != 0).Aggregate("", (seed, x) => seed + x);
                    return DataStateEnum.Success;
                }
                value = "";
                return DataStateEnum.Failed;
            }
            value = "";
            return DataStateEnum.UnknownData;
        }
    }
}
