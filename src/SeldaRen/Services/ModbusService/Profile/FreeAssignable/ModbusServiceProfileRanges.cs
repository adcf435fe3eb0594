/*
 * Register range with MinRegister defaulting to 0 and MaxRegister to 65534, both read-only from
 * outside.
 */
namespace SeldaRen.Services.ModbusService.Profile.FreeAssignable
{
    public class ModbusServiceProfileRanges : IModbusRegisterRanges
    {
        public ushort MinRegister { get; private set; }
        public ushort MaxRegister { get; private set; } = 65534;
    }
}
