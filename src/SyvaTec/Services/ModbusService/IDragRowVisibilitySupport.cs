/*
 * Contract exposing one read-only flag, MappingsLeft, for drag row visibility.
 */
namespace SyvaTec.Services.ModbusService;

public interface IDragRowVisibilitySupport {
    bool MappingsLeft { get; }
}
