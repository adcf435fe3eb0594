/*
 * Stores four raw address bytes in the Data array of an IPAddress. The constructor guarantees
 * Value is never null before the first read or write.
 */
using System;
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonIpV4AddressElement: BSonElement<IPAddress>
    {
        public BsonIpV4AddressElement() : base(BSONDataTypes.IP_V4_ADDR)
        {
            Value = new IPAddress();
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            // Replaces Value with a new instance rather than writing into the existing one.
            base.Value = new IPAddress();
            // Array.Copy throws if fewer than four bytes remain after pos.
            Array.Copy(buffer, pos, base.Value.Data, 0, 4);
            pos += 4;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return base.Value.Data;
        }
    }
}
