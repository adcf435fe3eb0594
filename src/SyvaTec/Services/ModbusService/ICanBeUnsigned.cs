/*
 * Contract exposing whether a value is signed, as one read-only flag.
 */
namespace SyvaTec.Services.ModbusService;

public interface ICanBeUnsigned {
    bool Signed { get; }
}
