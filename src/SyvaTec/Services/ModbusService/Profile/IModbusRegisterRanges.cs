/*
 * Bounds of a Modbus register range, as unsigned 16-bit numbers.
 */
namespace SyvaTec.Services.ModbusService.Profile;

public interface IModbusRegisterRanges {
    ushort MinRegister { get; }
    ushort MaxRegister { get; }
}
