/*
 * Collects the register mappings of one Modbus range, together with the range's own settings such
 * as start address, length, register type, default rack and slot, and activation and freeze
 * registers. Entries enter one shared mapping list through two AddMapping overloads. Every typed
 * helper calls the extended overload with a fixed type code, and helpers without rack and slot
 * arguments read DefaultRackId and DefaultSlotId at the moment of the call. Unless the range was
 * built with collision detection turned off, an entry whose address and destination bit clash with
 * an existing one is rejected with an exception, and the list stays as it was. Set the default
 * rack and slot before adding entries that rely on them.
 */
using System.Collections.Generic;
using System.Linq;

namespace WendyBaseInterface.Modbus
{
    public class ModbusRange
    {
        /// <summary>
        /// Set only by the constructor, so a range decides once whether clashes are checked. The
        /// parameterless constructor leaves it false, which keeps the check on.
        /// </summary>
        private bool _disableKollisionDetection;
        private bool _inUse;

        private string _name;

        private ushort _startAddr;

        private ushort _Length;

        private byte _registertype;
        private byte _defaultRackId;
        private byte _defaultSlotId;

        private byte _activationRegisterType;
        private byte _freezeRegisterType;
        private ushort _activationRegisterAddress;
        private ushort _freezeRegisterAddress;
        private byte _activationDestinationBit;
        private byte _freezeDestinationBit;

        /// <summary>
        /// Starts as an empty list, not null. Both AddMapping overloads read and append to this
        /// same list, so each overload's check also sees entries made by the other.
        /// </summary>
        private List<ModbusMapping> _modbusMapping = new List<ModbusMapping>();

        public ModbusRange()
        {
        }

        /// <summary>
        /// Passing true skips the "Address in use" check in both AddMapping overloads, so
        /// overlapping entries are accepted.
        /// </summary>
        public ModbusRange(bool disableKollisionDetection)
        {
            _disableKollisionDetection = disableKollisionDetection;
        }

        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        /// <summary>
        /// StartAddr and Length are only stored here. AddMapping does not compare a mapping's
        /// address against them, so entries outside the range are accepted.
        /// </summary>
        public ushort StartAddr
        {
            set { _startAddr = value; }
            get { return _startAddr; }
        }

        public ushort Length
        {
            set { _Length = value; }
            get { return _Length; }
        }

        public byte Registertype
        {
            set { _registertype = value; }
            get { return _registertype; }
        }

        /// <summary>
        /// Read at each call of a helper without rack and slot arguments, so changing it later
        /// leaves entries already added with the old value.
        /// </summary>
        public byte DefaultRackId
        {
            get { return _defaultRackId; }
            set { _defaultRackId = value; }
        }


        public byte DefaultSlotId
        {
            get { return _defaultSlotId; }
            set { _defaultSlotId = value; }
        }
        public byte ActivationRegisterType
        {
            set { _activationRegisterType = value; }
            get { return _activationRegisterType; }
        }
        public byte FreezeRegisterType
        {
            set { _freezeRegisterType = value; }
            get { return _freezeRegisterType; }
        }
        public ushort ActivationRegisterAddress
        {
            set { _activationRegisterAddress = value; }
            get { return _activationRegisterAddress; }
        }
        public ushort FreezeRegisterAddress
        {
            set { _freezeRegisterAddress = value; }
            get { return _freezeRegisterAddress; }
        }
        public byte ActivationDestinationBit
        {
            set { _activationDestinationBit = value; }
            get { return _activationDestinationBit; }
        }
        public byte FreezeDestinationBit
        {
            set { _freezeDestinationBit = value; }
            get { return _freezeDestinationBit; }
        }

        /// <summary>
        /// The getter hands out the live list, so entries added through it skip the collision
        /// check. Assigning a new list makes later checks look only at that list, and assigning
        /// null makes the next AddMapping call throw.
        /// </summary>
        public List<ModbusMapping> ModbusMapping
        {
            set { _modbusMapping = value; }
            get { return _modbusMapping; }
        }

        public bool InUse
        {
            set { _inUse = value; }
            get { return _inUse; }
        }

        public void AddMapping(ushort addr, ushort uid, byte targetType, float scaling, float offset, ushort bitmask, ushort length, short sourceBit = -1)
        {
            // Mapping is built before the collision check; on conflict it is dropped and the list
            // is left unchanged.
            ModbusMapping map = new ModbusMapping();

            map.Address = addr;
            map.Uid = uid;
            map.TargetType = targetType;
            map.Scaling = scaling;
            map.Offset = offset;
            // The bitmask argument is stored as DestinationBit, the same field the extended
            // overload compares. An entry made here can therefore block, or be blocked by, typed
            // helpers at the same address; e.g. mask 1 here and destination bit 1 there collide.
            map.DestinationBit = bitmask;
            map.SourceBit = sourceBit;
            map.Length = length;

            // Collision means same address and any overlapping bit in the mask, e.g. masks 0x0001
            // and 0x0003 at one address collide, 0x0001 and 0x0002 do not. A mask of 0 never
            // collides.
            if (!_disableKollisionDetection && _modbusMapping.Any(x => (x.Address == addr) && ((x.DestinationBit & bitmask) > 0)))
            {
                throw new System.Exception("Address in use");
            }

            // Entries are kept in insertion order; no sorting or merging by address happens here.
            _modbusMapping.Add(map);
        }

        /// <summary>
        /// All typed helpers below route here, so every entry they create is a ModbusMappingExt
        /// with rack, slot and write flag.
        /// </summary>
        public void AddMapping(ushort addr, ushort uid, byte rack_id, byte slot_id, byte targetType, float scaling, float offset, ushort destinationBit, ushort length, bool writable, short sourceBit = -1)
        {
            // A ModbusMappingExt is stored in the List<ModbusMapping>, so code reading the list
            // sees base-type entries and must cast to reach rack, slot and Writable.
            ModbusMappingExt map = new ModbusMappingExt();

            map.Address = addr;
            map.Uid = uid;
            map.Rack_id = rack_id;
            map.Slot_id = slot_id;
            map.Writable = writable;
            map.TargetType = targetType;
            map.Scaling = scaling;
            map.Offset = offset;
            map.DestinationBit = destinationBit;
            map.SourceBit = sourceBit;
            map.Length = length;

            // Unlike the other overload this compares the destination bit for equality, not by
            // overlap, so two entries at one address with bit 0 collide even when neither is a
            // boolean.
            if (!_disableKollisionDetection && _modbusMapping.Any(x => (x.Address == addr) && x.DestinationBit == destinationBit))
            {
                // Thrown before Add, so a rejected entry leaves the list unchanged. The message is
                // the same as in the other overload, so callers cannot tell which check failed.
                throw new System.Exception("Address in use");
            }

            _modbusMapping.Add(map);
        }


        public void AddUInt8Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, ushort destinationBit = 0, bool writable = false)
        {
            // Unsigned 8-bit entries may target a destination bit, so two of them can share an
            // address if their bits differ.
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 128, scaling, offset, destinationBit, 0, writable, -1);
        }
        /// <summary>
        /// The explicit rack and slot arguments are used instead of DefaultRackId and
        /// DefaultSlotId. The same pattern holds for each two-overload pair below.
        /// </summary>
        public void AddUInt8Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, ushort destinationBit = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 128, scaling, offset, destinationBit, 0, writable, -1);
        }

        /// <summary>
        /// Destination bit is fixed at 0. Adding this twice at address 10 therefore throws on the
        /// second call, and it also clashes with an 8-bit entry given bit offset 0 at that address.
        /// </summary>
        public void AddInt8Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 132, scaling, offset, 0, 0, writable, -1);
        }
        public void AddInt8Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 132, scaling, offset, 0, 0, writable, -1);
        }

        /// <summary>
        /// Bit offset goes into the destination bit, so several 8-bit values can share one address.
        /// </summary>
        public void AddInt8Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, ushort bitOffset, float scaling = 1, float offset = 0, bool writable = false)
        {
            // For example, bit offsets 0 and 8 at address 10 give destination bits 0 and 8, which
            // differ, so both entries are accepted.
            AddMapping(addr, uid, rack_id, slot_id, 132, scaling, offset, bitOffset, 0, writable, -1);
        }


        /// <summary>
        /// Like the other numeric helpers, it passes destination bit 0 and length 0. Any two such
        /// helpers at one address collide, for example AddUInt16Mapping(5, 1) followed by
        /// AddFloat32Mapping(5, 2).
        /// </summary>
        public void AddUInt16Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 129, scaling, offset, 0, 0, writable, -1);
        }
        public void AddUInt16Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 129, scaling, offset, 0, 0, writable, -1);
        }

        public void AddInt16Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 133, scaling, offset, 0, 0, writable, -1);
        }
        public void AddInt16Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 133, scaling, offset, 0, 0, writable, -1);
        }


        /// <summary>
        /// The check compares only the start address, so entries at neighbouring addresses are
        /// accepted whatever their data size, e.g. a 32-bit entry at 100 and a 16-bit entry at 101.
        /// </summary>
        public void AddUInt32Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 130, scaling, offset, 0, 0, writable, -1);
        }
        public void AddUInt32Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 130, scaling, offset, 0, 0, writable, -1);
        }

        public void AddInt32Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, bool writable = false)
        {
            // Type codes passed by the helpers are fixed per data type; changing one changes how
            // every existing entry of that type is typed.
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 16, scaling, offset, 0, 0, writable, -1);
        }
        public void AddInt32Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 16, scaling, offset, 0, 0, writable, -1);
        }


        public void AddUInt64Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 131, scaling, offset, 0, 0, writable, -1);
        }
        public void AddUInt64Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 131, scaling, offset, 0, 0, writable, -1);
        }

        public void AddInt64Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 18, scaling, offset, 0, 0, writable, -1);
        }

        public void AddInt64Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 18, scaling, offset, 0, 0, writable, -1);
        }


        /// <summary>
        /// Scaling and offset are forwarded unchanged and stored on the entry. This class does not
        /// apply them to any value.
        /// </summary>
        public void AddFloat32Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 134, scaling, offset, 0, 0, writable, -1);
        }

        public void AddFloat32Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 134, scaling, offset, 0, 0, writable, -1);
        }

        public void AddFloat64Mapping(ushort addr, ushort uid, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 1, scaling, offset, 0, 0, writable, -1);
        }

        public void AddFloat64Mapping(ushort addr, ushort uid, byte rack_id, byte slot_id, float scaling = 1, float offset = 0, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 1, scaling, offset, 0, 0, writable, -1);
        }


        public void AddStringMapping(ushort addr, ushort uid, ushort len, bool writable = false)
        {
            // Strings, byte arrays and time data carry their size in Length and always use scaling
            // 1 and offset 0.
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 2, 1, 0, 0, len, writable, -1);
        }

        public void AddStringMapping(ushort addr, ushort uid, byte rack_id, byte slot_id, ushort len, bool writable = false)
        {
            AddMapping(addr, uid, rack_id, slot_id, 2, 1, 0, 0, len, writable, -1);
        }

        public void AddBooleanMapping(ushort addr, ushort uid, ushort destinationBit = 0, bool writable = false, short sourceBit = -1)
        {
            // Source bit -1 is the default for every helper except booleans, which may pick a
            // single source bit.
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 8, 1, 0, destinationBit, 0, writable, sourceBit);
        }

        /// <summary>
        /// Here destinationBit has no default, so a caller naming rack and slot must also choose
        /// the bit.
        /// </summary>
        public void AddBooleanMapping(ushort addr, ushort uid, byte rack_id, byte slot_id, ushort destinationBit, bool writable = false, short sourceBit = -1)
        {
            AddMapping(addr, uid, rack_id, slot_id, 8, 1, 0, destinationBit, 0, writable, sourceBit);
        }

        public void AddByteArrayMapping(ushort addr, ushort uid, ushort len, bool writable = false)
        {

            // With destination bit 0, a byte array collides with any other entry at the same
            // address whose bit is also 0, whatever its len.
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 5, 1, 0, 0, len, writable, -1);
        }

        public void AddByteArrayMapping(ushort addr, ushort uid, byte rack_id, byte slot_id, ushort len, bool writable = false)
        {

            AddMapping(addr, uid, rack_id, slot_id, 5, 1, 0, 0, len, writable, -1);
        }

        public void AddTimeDataMapping(ushort addr, ushort uid, ushort len, bool writable = false)
        {
            // The len argument becomes the entry's Length. The collision check ignores Length, so
            // a long entry does not block the addresses after its start.
            AddMapping(addr, uid, DefaultRackId, DefaultSlotId, 139, 1, 0, 0, len, writable, -1);
        }

        public void AddTimeDataMapping(ushort addr, ushort uid, byte rack_id, byte slot_id, ushort len, bool writable = false)
        {
            // Same type code and Length handling as the overload above, with explicit rack and
            // slot in place of the defaults.
            AddMapping(addr, uid, rack_id, slot_id, 139, 1, 0, 0, len, writable, -1);
        }
    }
}
