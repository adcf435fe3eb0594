/*
 * Fixed Modbus register window, 8000 to 9999, that cannot be changed from outside the class.
 */
namespace SeldaRen.Services.ModbusService.Profile.Standard
{
  public class ModbusServiceProfileRanges : IModbusRegisterRanges
  {
    public ushort MinRegister { get; private set; } = 8000;
    public ushort MaxRegister { get; private set; } = 9999;
  }
}
