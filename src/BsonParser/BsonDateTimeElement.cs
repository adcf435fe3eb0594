/*
 * Stores a DateTime as an 8-byte Windows file time, in 100-nanosecond ticks since 1601 UTC, using
 * the machine byte order of BitConverter. New elements default to the current UTC time.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BsonParser
{
    public class BsonDateTimeElement : BSonElement<DateTime>
    {
        public BsonDateTimeElement() : base(BSONDataTypes.DATETIME)
        {
            base.Value = DateTime.UtcNow;
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            // FromFileTimeUtc throws on a negative tick count, so corrupt input surfaces as an
            // exception here.
            base.Value = DateTime.FromFileTimeUtc(BitConverter.ToInt64(buffer, pos));
            pos += 8;
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            // ToFileTimeUtc throws for dates before 1601, so such values cannot be written.
            return BitConverter.GetBytes(base.Value.ToFileTimeUtc());
        }

    }
}
