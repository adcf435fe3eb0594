/*
 * Reads one boolean flag from a received block by masking an integer field. The constructor keeps
 * the source's address as NeededBlock. HandleStatusUpdata checks that a block matches that address
 * and rejects malformed blocks. For type 0x08 it then copies Lenght bytes that follow the header
 * and Offset, and tests them against BitMask.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using ByteSerializer;
using WendyBaseInterface;
using BsonParser;
using GenericUIModule.ViewModels;
using DravaRia.AtgCommunication;


namespace WendyBaseInterface.StatusParser
{
    public class BooleanBlockDataSource : IBooleanDataSource, IBlockDataSource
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
        public BooleanBlockDataSource(BlockDataSource blkDS)
        {
            this.blkDS = blkDS;
            if (blkDS != null)
            {
                _neededBlock = new BlockAddress(blkDS.Component, blkDS.Index);
            }
        }
        public DataStateEnum HandleStatusUpdata(out bool value, object newState)
        {
            AbstractBlock internBlk = newState as AbstractBlock;
            if (blkDS != null)
            {
                // A block for another component or index gives UnknownData, so the caller keeps
                // its previous value.
                if (blkDS.Index == internBlk.Index && blkDS.Component == internBlk.ComponentAddr)
                {
                    if (internBlk is MalformedBlock)
                    {
                        value = false;
                        return DataStateEnum.Failed;
                    }
                    var buffer = internBlk.GetBlockBytes();
                    // Only type 0x08 is decoded; any other type at a matching address falls
                    // through to UnknownData, not Failed.
                    if (blkDS.ScrDataType == 0x08)
                    {
                        // The scratch buffer starts zero-filled, so a Lenght below 4 leaves the
                        // upper bytes zero; a Lenght above 4 makes Array.Copy throw.
                        var buff = new byte[4];
                        // buffer still holds the header, so the field starts at HeaderLen +
                        // Offset; e.g. Offset 2 with Lenght 1 needs at least HeaderLen + 3 bytes.
                        if ((HeaderLen + blkDS.Offset + blkDS.Lenght) > buffer.Length)
                        {
                            value = false;
                            return DataStateEnum.Failed;
                        }
                        Array.Copy(buffer, HeaderLen + blkDS.Offset, buff, 0, blkDS.Lenght);
                        // Example: Lenght 1, copied byte 0x05, BitMask 0x04; on a little-endian
                        // platform ToUInt32 yields 5, and 5 & 4 = 4 is nonzero, so the result is
                        // true, while BitMask 0x02 gives 0 and false.
                        value = (BitConverter.ToUInt32(buff, 0) & blkDS.BitMask) == 0 ? false : true;
                        return DataStateEnum.Success;
                    }
                }
            }
            // Reached for a null configured source, another address, or a type other than 0x08.
            value = false;
            return DataStateEnum.UnknownData;
        }
    }
}
