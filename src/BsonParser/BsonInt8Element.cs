/*
 * Stores a signed byte. Both casts reinterpret the bits without a range check in an unchecked
 * context, so 0xFF reads as -1 and -1 writes back as 0xFF.
 */
using System;
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonInt8Element : BSonElement<SByte>
    {
        public BsonInt8Element() : base(BSONDataTypes.INT8)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = (SByte)(buffer[pos++]);
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return new byte[] { (byte)base.Value };
        }
    }
}
