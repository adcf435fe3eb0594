using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BsonParser
{
    /// <summary>
    /// Element whose wire type id is chosen from the source data type when writing, so one class
    /// covers the plain, restricted and selector block-source layouts.
    /// </summary>
    public class BsonBlockDataSourceElement : BSonElement<BlockDataSource>
    {
        public BsonBlockDataSourceElement() : base((byte)BsonTypeIds.BlockDataSource) {  }

        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            Value = new BlockDataSource();

            // Common header is five bytes: component, index, two-byte offset, source data type;
            // the optional fields that follow depend on the type id already read.
            Value.Component = buffer[pos++];
            Value.Index = buffer[pos++];
            // BitConverter uses machine byte order, so on the usual little-endian hosts the offset
            // is read low byte first.
            Value.Offset = BitConverter.ToUInt16(buffer, pos);
            pos += 2;
            Value.ScrDataType = buffer[pos++];
            // Any other type id (including plain BlockDataSource) stops after the five-byte header
            // and leaves Lenght and BitMask at zero.
            switch (BsonTypeId)
            {
                case (byte)BsonTypeIds.DataBlockSourceRestricted: // Restricted data block source (exactly one dataset)
                    Value.Lenght = BitConverter.ToUInt16(buffer, pos);
                    pos += 2;
                    break;
                case (byte)BsonTypeIds.DataSelectorBlockDataSource: // exactly one dataset out of a set of selectable data
                    Value.Lenght = BitConverter.ToUInt16(buffer, pos);
                    pos += 2;
                    Value.BitMask = BitConverter.ToUInt32(buffer, pos);
                    pos += 4;
                    break;
            }

        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            IEnumerable<byte> valueBytes = new byte[0];

            valueBytes = valueBytes.Concat(new byte[] { Value.Component, Value.Index });
            valueBytes = valueBytes.Concat(BitConverter.GetBytes(Value.Offset));
            valueBytes = valueBytes.Concat(new byte[] { Value.ScrDataType });

            // Field order here must mirror ReadValue exactly, or a written element will not read
            // back the same.
            switch (BsonTypeId)
            {
                case (byte)BsonTypeIds.DataBlockSourceRestricted: // Restricted data block source (exactly one dataset)
                    valueBytes = valueBytes.Concat(BitConverter.GetBytes(Value.Lenght));
                    break;
                case (byte)BsonTypeIds.DataSelectorBlockDataSource: // exactly one dataset out of a set of selectable data
                    valueBytes = valueBytes.Concat(BitConverter.GetBytes(Value.Lenght));
                    valueBytes = valueBytes.Concat(BitConverter.GetBytes(Value.BitMask));
                    break;
            }

            return valueBytes;
        }

        public override IEnumerable<byte> GetBytes(ref int pos, int Alignment)
        {
            // The type id is overwritten from ScrDataType on every write, so an id set earlier by
            // reading is not kept; e.g. a bit mask (0x08) always writes the selector layout with a
            // four-byte mask.
            switch (Value.ScrDataType)
            {
                case BSONDataTypes.INT32:
                case BSONDataTypes.UINT32:
                case BSONDataTypes.FLOAT:
                // A text source is read at its length (TextBlockDataSource), so it keeps it.
                case BSONDataTypes.STRING:
                    BsonTypeId = (byte)BsonTypeIds.DataBlockSourceRestricted;
                    break;
                case BSONDataTypes.BOOL:
                    BsonTypeId = (byte)BsonTypeIds.DataSelectorBlockDataSource;
                    break;
                default:
                    BsonTypeId = (byte)BsonTypeIds.BlockDataSource;
                    break;
            }
            
            return base.GetBytes(ref pos, Alignment);
        }
    }
}
