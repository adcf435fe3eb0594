/*
 * Decodes a 12-byte time structure in a received block into a UTC DateTime. After the address and
 * malformed checks, it strips the header and bounds-checks the structure. It then reads single
 * bytes for second, minute, hour, month and day, plus a 16-bit year; a zero year yields
 * DateTime.MinValue with Success. Any exception in the body, including an invalid date, is caught
 * and reported as Failed with MinValue.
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
    public class TimeBlockDataSource : IDateTimeDataSource, IBlockDataSource
    {
        /// <summary>
        /// Size of the time structure; only its bytes 4 to 8 and 10 to 11 are read.
        /// </summary>
        protected static int _timeStructLength = 12;
        protected static int HeaderLen = ByteSerializer.ByteSerializer.ByteLength(new BlockHeader());
        private BlockDataSource blkDS;

        private BlockAddress _neededBlock;
        public BlockAddress NeededBlock
        {
            get {
                return _neededBlock; 
            }
        }

        public TimeBlockDataSource(BlockDataSource blkDS)
        {
            this.blkDS = blkDS;
            if (blkDS != null)
            {
                _neededBlock = new BlockAddress(blkDS.Component, blkDS.Index);
            }
        }

        public DataStateEnum HandleStatusUpdata(out DateTime value, object newState)
        {
            try
            {
                AbstractBlock internBlk = newState as AbstractBlock;
                if (blkDS != null && blkDS.Index == internBlk.Index && blkDS.Component == internBlk.ComponentAddr)
                {
                    if (internBlk is MalformedBlock)
                    {
                        value = DateTime.MinValue;
                        return DataStateEnum.Failed;
                    }
                    byte[] bytes = internBlk.GetBlockBytes().Skip(HeaderLen).ToArray();
                    // 140 is 0x8C, the code WendyStatusParser routes to this class.
                    if (blkDS.ScrDataType == 140)
                    {
                        // e.g. Offset 8 needs a payload of at least 20 bytes.
                        if ((blkDS.Offset + _timeStructLength) > bytes.Length)
                        {
                            value = DateTime.MinValue;
                            return DataStateEnum.Failed;
                        }
                        // Positions relative to Offset: 4 second, 5 minute, 6 hour, 7 month, 8
                        // day, 10 and 11 the year.
                        byte second = bytes[(blkDS.Offset + 4)];
                        byte minute = bytes[(blkDS.Offset + 5)];
                        byte hour = bytes[(blkDS.Offset + 6)];
                        byte month = bytes[(blkDS.Offset + 7)];
                        byte day = bytes[(blkDS.Offset + 8)];
                        ushort year = BitConverter.ToUInt16(bytes, blkDS.Offset + 10);
                        // A zero year still counts as Success, with MinValue as the result.
                        if (year == 0) { value = DateTime.MinValue; }
                        else
                        {
                            // The DateTime constructor throws ArgumentOutOfRangeException for any
                            // component outside its range; the catch below turns that into Failed.
                            DateTime dt = new DateTime(year, day, month, hour, minute, second, DateTimeKind.Utc);
                            value = dt;
                            
                        }
                        return DataStateEnum.Success;
                    }

                }
                // Another address or type code gives UnknownData.
                value = DateTime.MinValue;
                return DataStateEnum.UnknownData;
            }
            catch 
            {
            }
            // Reached only after an exception, such as a null newState or an invalid date.
            value = DateTime.MinValue; return DataStateEnum.Failed;


        }
    }
}
