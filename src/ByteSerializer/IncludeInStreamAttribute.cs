using System;

namespace ByteSerializer
{
    /// <summary>
    /// Marks a field as part of the byte stream. Fields are written in declaration order, base
    /// class fields first, with no padding.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IncludeInStreamAttribute : Attribute
    {
        private string _encoding;
        private System.Text.Encoding _textEncoding = System.Text.Encoding.ASCII;

        public IncludeInStreamAttribute()
            : this(true)
        {
        }

        public IncludeInStreamAttribute(bool include)
        {
            Include = include;
        }

        /// <summary>
        /// False leaves the field out of the stream.
        /// </summary>
        public bool Include { get; }

        /// <summary>
        /// Bits the field takes; consecutive bit fields of one type share a run of that type,
        /// filled from the least significant bit.
        /// </summary>
        public int BitLength { get; set; }

        /// <summary>
        /// Fixed byte length of a string field; shorter text is padded with zeros.
        /// </summary>
        public int StringLength { get; set; }

        /// <summary>
        /// Name of the text encoding of a string field (e.g. "utf-8"); ASCII when not set.
        /// </summary>
        public string Encoding
        {
            get { return _encoding; }
            set
            {
                _encoding = value;
                _textEncoding = string.IsNullOrEmpty(value) ? System.Text.Encoding.ASCII : System.Text.Encoding.GetEncoding(value);
            }
        }

        internal System.Text.Encoding TextEncoding
        {
            get { return _textEncoding; }
        }
    }
}
