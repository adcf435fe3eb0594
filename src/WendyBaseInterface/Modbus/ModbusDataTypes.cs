namespace WendyBaseInterface.Modbus
{
    /// <summary>
    /// Target types of a ModbusMapping (its TargetType byte), as ModbusRange's Add…Mapping helpers
    /// write them.
    /// </summary>
    public static class ModbusDataTypes
    {
        public const byte UINT8 = 128;
        public const byte INT8 = 132;
        public const byte UINT16 = 129;
        public const byte INT16 = 133;
        public const byte UINT32 = 130;
        public const byte INT32 = 16;
        public const byte UINT64 = 131;
        public const byte INT64 = 18;
        public const byte FLOAT32 = 134;
        public const byte FLOAT64 = 1;
        public const byte STRING = 2;
        public const byte BOOL = 8;
        public const byte BYTEARRAY = 5;
        public const byte TIMEDATA = 139;
    }
}
