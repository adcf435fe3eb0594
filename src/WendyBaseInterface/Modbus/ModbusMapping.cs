/*
 * Holds one register-to-UID mapping with its target type, linear scaling, offset, bit positions,
 * length and writable flag, all plain properties.
 */
namespace WendyBaseInterface.Modbus
{
    public class ModbusMapping
    {
        private ushort _address;
        private ushort _uid;
        private byte _targetType;
        private float _scaling = 1.0f;
        private float _offset = 0.0f;
        private ushort _destinationBit = 0;
        /// <summary>
        /// Has no initializer, so it starts at 0 rather than -1; WriteToBson skips SB only for -1,
        /// so a default mapping writes SB as 0.
        /// </summary>
        private short _sourceBit;
        private ushort _length = 0;
        private bool _writable = false;

        public ushort Address { get => _address; set => _address = value; }
        public ushort Uid { get => _uid; set => _uid = value; }
        public byte TargetType { get => _targetType; set => _targetType = value; }
        public float Scaling { get => _scaling; set => _scaling = value; }
        public float Offset { get => _offset; set => _offset = value; }
        public ushort DestinationBit { get => _destinationBit; set => _destinationBit = value; }
        public short SourceBit { get => _sourceBit; set => _sourceBit = value; }

        public ushort Length { get => _length; set => _length = value; }
        public bool Writable { get => _writable; set => _writable = value; }
    }
}
