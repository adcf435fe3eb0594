/*
 * Reads and writes an 8-byte IEEE double with BitConverter in host byte order. ReadValue advances
 * pos by 8, which matches the length that GetValueBytes returns.
 */
using System;
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonDoubleElement : BSonElement<double>
    {
        public BsonDoubleElement() : base(BSONDataTypes.DOUBLE)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = BitConverter.ToDouble(buffer, pos);
            pos += 8;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return BitConverter.GetBytes(base.Value);
        }
    }
}
