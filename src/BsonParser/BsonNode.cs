using System.Collections.Generic;

namespace BsonParser
{
    /// <summary>
    /// Embedded document: its elements follow one another and end with a zero byte, the same
    /// layout as a whole BsonDocument.
    /// </summary>
    public class BsonNode : BSonElement
    {
        private List<BSonElement> elements = new List<BSonElement>();

        public List<BSonElement> Elements { get => elements; set => elements = value; }

        public BsonNode() : base(BSONDataTypes.DOCUMENT)
        {
        }

        protected override void ReadValue(byte[] buffer, ref int pos, int Alignment = 1)
        {
            Elements.Clear();
            BSonElement element;
            // Read consumes the closing zero byte and returns null there.
            while ((element = BSonElement.Read(buffer, ref pos, Alignment)) != null)
            {
                Elements.Add(element);
            }
        }

        protected override IEnumerable<byte> GetValueBytes(ref int pos, int Alignment = 1)
        {
            // The children are placed from pos on; the caller advances pos by the returned length.
            int childPos = pos;
            var outdata = new List<byte>();
            foreach (var element in Elements)
            {
                outdata.AddRange(element.GetBytes(ref childPos, Alignment));
            }
            outdata.Add(0);
            return outdata;
        }
    }
}
