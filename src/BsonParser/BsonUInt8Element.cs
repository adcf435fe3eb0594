/*
 * Stores one unsigned byte that is copied directly. The post-increment in ReadValue moves pos past
 * it, matching the single byte that GetValueBytes returns.
 */
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonUInt8Element : BSonElement<byte>
    {
        public BsonUInt8Element() : base(BSONDataTypes.UINT8)
        {
        }

        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = (buffer[pos++]);
        }

        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return new byte[] { base.Value };
        }
    }
}
