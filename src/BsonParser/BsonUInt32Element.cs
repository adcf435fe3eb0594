/*
 * Reads and writes a 4-byte unsigned integer with BitConverter in host byte order. ReadValue
 * advances pos by 4, which matches the length that GetValueBytes returns.
 */
using System;
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonUInt32Element : BSonElement<UInt32>
    {
        public BsonUInt32Element() : base(BSONDataTypes.UINT32)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = BitConverter.ToUInt32(buffer, pos);
            pos += 4;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return BitConverter.GetBytes(base.Value);
        }
    }
}
