/*
 * Stores a bool as a single byte. Reading treats any nonzero byte as true, and writing emits only
 * 0 or 1, so a stored 5 round-trips as 1.
 */
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonBoolElement : BSonElement<bool>
    {
        public BsonBoolElement() : base(BSONDataTypes.BOOL)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = buffer[pos++] != 0;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            if (!base.Value)
            {
                // A new one-element byte array is zero-filled, which yields the false byte.
                return new byte[1];
            }
            else
            {
                return new byte[] { (byte)1 };
            }
        }
    }
}
