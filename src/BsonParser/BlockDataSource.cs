/*
 * Holds the settings of one block data source: component and index bytes, a 16-bit offset, a data
 * type byte, a 16-bit length and a 32-bit bit mask.
 */
using System;

namespace BsonParser
{
    public class BlockDataSource
    {
        public BlockDataSource() { }
        /// <summary>
        /// Sets four fields only, so Lenght and BitMask stay zero until assigned through their
        /// properties.
        /// </summary>
        public BlockDataSource(byte component, byte index, ushort offset, byte scrDataType)
        {
            Component = component;
            Index = index;
            Offset = offset;
            ScrDataType = scrDataType;
        }

        public byte Component { get => _component; set => _component = value; }
        public byte Index { get => _index; set => _index = value; }
        public ushort Offset { get => _offset; set => _offset = value; }
        public byte ScrDataType { get => _scrDataType; set => _scrDataType = value; }
        public ushort Lenght { get => _lenght; set => _lenght = value; }
        public uint BitMask { get => _bitMask; set => _bitMask = value; }

        /// <summary>
        /// Two sources are equal only when all six properties match, and a null argument gives
        /// false.
        /// </summary>
        public bool Equals(BlockDataSource obj)
        {
            return obj != null &&
                    obj.BitMask == BitMask &&
                    obj.Component == Component &&
                    obj.Index == Index &&
                    obj.Lenght == Lenght &&
                    obj.Offset == Offset &&
                    obj.ScrDataType == ScrDataType;
        }


        byte _component, _index;
        UInt16 _offset;
        byte _scrDataType;
        UInt16 _lenght;
        UInt32 _bitMask;
    }
}
