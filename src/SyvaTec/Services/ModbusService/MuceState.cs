/*
 * Bit flags for state; Valid is zero, the others combine with OR.
 */
namespace SyvaTec.Services.ModbusService;

public enum MuceState {
    Valid = 0,
    Missing = 1 << 1,
    Intersection = 1 << 2,
    TypeChanged = 1 << 3,
    RegisterOutOfRange = 1 << 4,
    UnKnownReason = 1 << 5,
}
