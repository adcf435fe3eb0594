/*
 * Holds one row of the Modbus register table: register kind, address, data type, source, extra
 * info, rack, slot and group label.
 */
namespace SeldaRen.Services.ModbusService
{
    public class MBTableItem
    {
        public string registerType;
        public ushort addr;
        public string DataScr;
        public string DataType;
        public string Info;
        public byte Rack;
        public byte Slot;
        public string GroupInfo;
        public int GroupCounter;
    } ;
}
