/*
 * Reads and writes a 4-byte signed integer with BitConverter in host byte order. ReadValue
 * advances pos by 4, which keeps it in step with the bytes that GetValueBytes emits.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BsonParser
{
    public class BsonInt32Element : BSonElement<int>
    {
        public BsonInt32Element() : base(BSONDataTypes.INT32)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = BitConverter.ToInt32(buffer, pos);
            pos += 4;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return BitConverter.GetBytes(this.Value);
        }
    }
}
