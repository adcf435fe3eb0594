/*
 * Stores a null-terminated string through the shared base helpers ReadCString and GetCStringBytes.
 * Because pos is passed by reference, moving past the terminator is left to ReadCString.
 */
using System.Collections.Generic;

namespace BsonParser
{
    public class BsonStringElement: BSonElement<string>
    {
        public BsonStringElement() : base(BSONDataTypes.STRING)
        {
        }
        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            base.Value = BSonElement.ReadCString(buffer, ref pos);
        }
        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            return BSonElement.GetCStringBytes(base.Value);
        }
    }
}
