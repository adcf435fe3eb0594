/*
 * Reads and writes an 8-byte unsigned integer with BitConverter in host byte order. ReadValue
 * advances pos by 8, which keeps it in step with the bytes that GetValueBytes emits.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BsonParser
{
    public class BsonUInt64Element : BSonElement<UInt64>
    {
        public BsonUInt64Element() : base(BSONDataTypes.UINT64)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = BitConverter.ToUInt64(buffer, pos);
            pos += 8;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return BitConverter.GetBytes(base.Value);
        }
    }
}
