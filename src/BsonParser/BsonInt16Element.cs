/*
 * Reads and writes a 2-byte signed integer with BitConverter in host byte order. ReadValue
 * advances pos by 2, which matches the length that GetValueBytes returns.
 */
using System;
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonInt16Element : BSonElement<Int16>
    {
        public BsonInt16Element() : base(BSONDataTypes.INT16)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = BitConverter.ToInt16(buffer, pos);
            pos += 2;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return BitConverter.GetBytes(base.Value);
        }
    }
}
