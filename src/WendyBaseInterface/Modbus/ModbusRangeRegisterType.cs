namespace WendyBaseInterface.Modbus
{
    /// <summary>
    /// Register kinds of a ModbusRange (its Registertype byte), as the Modbus service reports them:
    /// 2 input register (card values), 3 holding register (written by the client), 4 coils.
    /// </summary>
    public static class ModbusRangeRegisterType
    {
        public const byte Register = 2;
        public const byte InputRegister = 3;
        public const byte Coil = 4;
    }
}
