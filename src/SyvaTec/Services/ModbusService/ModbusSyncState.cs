/*
 * Sync state of Modbus data: not applicable, in sync, or not.
 */
namespace SyvaTec.Services.ModbusService;

public enum ModbusSyncState {
    NA,
    InSync,
    NotInSync
}
