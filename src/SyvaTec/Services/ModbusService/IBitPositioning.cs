/*
 * Contract for items that carry a settable bit position held as a byte.
 */
namespace SyvaTec.Services.ModbusService;

public interface IBitPositioning {
    void SetBit(byte bitPos);
    byte BitPos { get; set; }
}
