/*
 * Reads and writes an 8-byte signed integer with BitConverter in host byte order. ReadValue
 * advances pos by 8, which keeps it in step with the bytes that GetValueBytes emits.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BsonParser
{
    public class BsonInt64Element : BSonElement<Int64>
    {        
        public BsonInt64Element() : base(BSONDataTypes.INT64)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = BitConverter.ToInt64(buffer, pos);
            pos += 8;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return BitConverter.GetBytes(base.Value);
        }
    }
}
