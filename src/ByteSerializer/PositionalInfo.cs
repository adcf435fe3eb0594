using System;

namespace ByteSerializer
{
    /// <summary>
    /// Where a field lies in the serialized record: byte offset from the start of the record (a
    /// block's offset counts from after its header), length in bytes and the field's type.
    /// </summary>
    public class PositionalInfo
    {
        public int Offset { get; set; }

        public int Lenght { get; set; }

        public Type ScrType { get; set; }
    }
}
