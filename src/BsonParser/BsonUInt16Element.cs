/*
 * Reads and writes a 2-byte unsigned integer with BitConverter in host byte order. ReadValue
 * advances pos by 2, which matches the length that GetValueBytes returns.
 */
using System;
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonUInt16Element : BSonElement<UInt16>
    {
        public BsonUInt16Element() : base(BSONDataTypes.UINT16)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = BitConverter.ToUInt16(buffer, pos);
            pos += 2;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return BitConverter.GetBytes(base.Value);
        }
    }
}
