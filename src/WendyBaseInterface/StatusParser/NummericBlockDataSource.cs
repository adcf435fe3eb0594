/*
 * Decodes one numeric field of a received block into a double and reports the field's underlying
 * .NET type. The constructor keeps the block address as NeededBlock and maps the source's type
 * code to NumericDataType. HandleStatusUpdata is called for each incoming block. It checks the
 * address, rejects malformed blocks, bounds-checks the field against the raw block bytes, and
 * reads it with BitConverter at HeaderLen + Offset. It returns UnknownData for another address or
 * an unlisted code, Failed with NaN for a malformed or too-short block, and Success with the
 * widened value otherwise.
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
    public class NummericBlockDataSource : INummericDataSource, IBlockDataSource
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

        /// <summary>
        /// Object is what remains for a null source or an unlisted type code, since no read ever
        /// succeeds for such a code.
        /// </summary>
        private Type _numDataType = typeof(Object);

        public Type NumericDataType
        {
            get {
                return _numDataType; 
            }
        }

        public NummericBlockDataSource(BlockDataSource blkDS)
        {
            this.blkDS = blkDS;
            if (blkDS != null)
            {
                _neededBlock = new BlockAddress(blkDS.Component, blkDS.Index);

                // These are the codes WendyStatusParser routes to this class; each case names the
                // type that HandleStatusUpdata reads for the same code.
                switch (blkDS.ScrDataType)
                {
                    case 0x80:
                        _numDataType = typeof(byte);
                        break;
                    case 0x84:
                        _numDataType = typeof(sbyte);
                        break;
                    case 0x81:
                        _numDataType = typeof(ushort);
                        break;
                    case 0x85:
                        _numDataType = typeof(short);
                        break;
                    case 0x82:
                        _numDataType = typeof(uint);
                        break;
                    case 0x10:
                        _numDataType = typeof(int);
                        break;
                    case 0x83:
                        _numDataType = typeof(ulong);
                        break;
                    case 0x12:
                        _numDataType = typeof(long);
                        break;
                    case 0x86:
                        _numDataType = typeof(float);
                        break;
                    case 0x01:
                        _numDataType = typeof(double);
                        break;
                    default:
                        break;
                }
            }
        }
        
        /// <summary>
        /// newState must be the block to test; Index and ComponentAddr are compared with the
        /// configured source, so blocks for other sources give UnknownData and NaN.
        /// </summary>
        public DataStateEnum HandleStatusUpdata(out double value, object newState)
        {
            AbstractBlock internBlk = newState as AbstractBlock;
            if ( blkDS!= null && blkDS.Index == internBlk.Index && blkDS.Component == internBlk.ComponentAddr)
            {
                if (internBlk is MalformedBlock)
                {
                    value = double.NaN;
                    return DataStateEnum.Failed;
                }
                // Unlike the text, time and time-data sources, this one keeps the header, so every
                // read starts at Offset + HeaderLen in the full block bytes.
                var buffer = internBlk.GetBlockBytes();
                switch (blkDS.ScrDataType)
                {
                    // Each case checks Offset + HeaderLen + size against the buffer before
                    // reading; e.g. with Offset 6, a 2-byte read succeeds only if the block holds
                    // at least HeaderLen + 8 bytes.
                    case 0x80:
                        if ((blkDS.Offset + HeaderLen + 1) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        // On each successful read NumericDataType is set again, to the same type
                        // the constructor chose for this code.
                        _numDataType = typeof(byte);
                        value = buffer[blkDS.Offset + HeaderLen];
                        return DataStateEnum.Success;
                    case 0x84:
                        if ((blkDS.Offset + HeaderLen + 1) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        _numDataType = typeof(sbyte);
                        // The sbyte cast keeps the sign, so byte 0xFF becomes -1 and not 255.
                        value = (sbyte)buffer[blkDS.Offset + HeaderLen];
                        return DataStateEnum.Success;
                    case 0x81:
                        if ((blkDS.Offset + HeaderLen + 2) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        _numDataType = typeof(ushort);
                        // BitConverter reads multi-byte values in the platform's byte order, as
                        // given by BitConverter.IsLittleEndian.
                        value = BitConverter.ToUInt16(buffer, blkDS.Offset + HeaderLen);
                        return DataStateEnum.Success;
                    case 0x85:
                        if ((blkDS.Offset + HeaderLen + 2) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        _numDataType = typeof(short);
                        value = BitConverter.ToInt16(buffer, blkDS.Offset + HeaderLen);
                        return DataStateEnum.Success;
                    case 0x82:
                        if ((blkDS.Offset + HeaderLen + 4) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        _numDataType = typeof(uint);
                        value = BitConverter.ToUInt32(buffer, blkDS.Offset + HeaderLen);
                        return DataStateEnum.Success;
                    case 0x10:
                        if ((blkDS.Offset + HeaderLen + 4) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        _numDataType = typeof(int);
                        value = BitConverter.ToInt32(buffer, blkDS.Offset + HeaderLen);
                        return DataStateEnum.Success;
                    case 0x83:
                        if ((blkDS.Offset + HeaderLen + 8) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        _numDataType = typeof(ulong);
                        // Values above 2^53 lose precision when widened to double.
                        value = BitConverter.ToUInt64(buffer, blkDS.Offset + HeaderLen);
                        return DataStateEnum.Success;
                    case 0x12:
                        if ((blkDS.Offset + HeaderLen + 8) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        _numDataType = typeof(long);
                        value = BitConverter.ToInt64(buffer, blkDS.Offset + HeaderLen);
                        return DataStateEnum.Success;
                    case 0x86:
                        if ((blkDS.Offset + HeaderLen + 4) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        _numDataType = typeof(float);
                        // A float widens to double exactly, so a NaN stored in the block comes
                        // back as a Success NaN, which is told apart from failure only by the
                        // return state.
                        value = BitConverter.ToSingle(buffer, blkDS.Offset + HeaderLen);
                        return DataStateEnum.Success;
                    case 0x01:
                        if ((blkDS.Offset + HeaderLen + 8) > buffer.Length)
                        {
                            value = double.NaN;
                            return DataStateEnum.Failed;
                        }
                        _numDataType = typeof(double);
                        value = BitConverter.ToDouble(buffer, blkDS.Offset + HeaderLen);
                        return DataStateEnum.Success;
                    // An unlisted code at a matching address falls through to UnknownData, not
                    // Failed.
                    default:
                        break;

                }


            }
            value = double.NaN;
            return DataStateEnum.UnknownData;
        }
    }
}
