/*
 * Reads and writes a 4-byte IEEE single with BitConverter in host byte order. ReadValue advances
 * pos by 4, which matches the length that GetValueBytes returns.
 */
using System;
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonFloatElement : BSonElement<float>
    {
        public BsonFloatElement() : base(BSONDataTypes.FLOAT)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = BitConverter.ToSingle(buffer, pos);
            pos += 4;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return BitConverter.GetBytes(base.Value);
        }
    }
}
