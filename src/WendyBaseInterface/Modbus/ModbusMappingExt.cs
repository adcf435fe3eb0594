/*
 * Adds rack and slot bytes, which WriteToBson emits only when they differ from the range defaults.
 */
namespace WendyBaseInterface.Modbus
{
    public class ModbusMappingExt : ModbusMapping
    {
        byte _rack_id;
        byte _slot_id;

        public byte Rack_id { get => _rack_id; set => _rack_id = value; }
        public byte Slot_id { get => _slot_id; set => _slot_id = value; }
    }
}
