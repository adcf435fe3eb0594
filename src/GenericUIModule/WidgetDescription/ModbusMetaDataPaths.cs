/*
 * Holds the key prefix, the field suffixes and the numeric codes used to describe Modbus register
 * mappings in metadata paths.
 */
namespace GenericUIModule.WidgetDescription
{
    public class ModbusMetaDataPaths
    {
        /// <summary>
        /// Root prefix ending in a dot; every field constant below starts with a dot instead.
        /// </summary>
        public const string MODBUS = "Modbus.";

        /// <summary>
        /// Per-entry suffixes for the name, start address, length and register type.
        /// </summary>
        public const string NAME = ".N";
        public const string START_ADDRESS = ".SA";
        public const string LENGTH = ".L";
        public const string REGISTER_TYPE = ".T";

        /// <summary>
        /// Codes for the register-type field; 0 is the OFF value.
        /// </summary>
        public const byte REGISTER_TYPE_OFF = 0x00;
        public const byte REGISTER_TYPE_DISCRETE_INPUT = 0x01;
        public const byte REGISTER_TYPE_INPUT_REGISTERS = 0x02;
        public const byte REGISTER_TYPE_HOLDING_REGISTERS = 0x03;
        public const byte REGISTER_TYPE_COILS = 0x04;


        /// <summary>
        /// Suffixes for the default rack and slot ids, the mapping entries, and each entry's
        /// address, UID, rack and slot.
        /// </summary>
        public const string DEFAULT_RACK_ID = ".DRID";
        public const string DEFAULT_SLOT_ID = ".DSID";
        public const string MAPPINGS = ".MP";
        public const string ADDRESS = ".A";
        public const string UID = ".UID";
        public const string RACK_ID = ".RID";
        public const string SLOT_ID = ".SID";

        public const string TARGET_TYPE = ".TT";

        /// <summary>
        /// Activation and freeze settings each have their own register-type, address and
        /// destination-bit suffix.
        /// </summary>
        public const string ACTIVATION_REGISTER_TYPE = ".AT";
        public const string FREEZE_REGISTER_TYPE = ".FT";

        public const string ACTIVATION_REGISTER_ADDRESS = ".AA";
        public const string FREEZE_REGISTER_ADDRESS = ".FA";

        public const string ACTIVATION_DESTINATION_BIT = ".ADB";
        public const string FREEZE_DESTINATION_BIT = ".FDB";

        /// <summary>
        /// Target-type codes are neither contiguous nor ordered by data size, so compare values
        /// against these constants, not against ranges.
        /// </summary>
        public const byte TARGET_TYPE_UINT8 = 128;
        public const byte TARGET_TYPE_INT8 = 132;
        public const byte TARGET_TYPE_UINT16 = 129;
        public const byte TARGET_TYPE_INT16 = 133;
        public const byte TARGET_TYPE_UINT32 = 130;
        public const byte TARGET_TYPE_INT32 = 16;
        public const byte TARGET_TYPE_UINT64 = 131;
        public const byte TARGET_TYPE_INT64 = 18;
        public const byte TARGET_TYPE_FLOAT32 = 134;
        public const byte TARGET_TYPE_FLOAT64 = 1;
        public const byte TARGET_TYPE_STRING = 2;
        public const byte TARGET_TYPE_BOOL = 8;
        public const byte TARGET_TYPE_BYTE_ARRAY = 5;
        public const byte TARGET_TYPE_TIME_DATA = 139;

        /// <summary>
        /// Suffixes for scaling, offset, source and destination bit, and the write flag.
        /// </summary>
        public const string SCALING = ".S";
        public const string OFFSET = ".O";
        public const string DESTINATION_BIT = ".DB";
        public const string SOURCE_BIT = ".SB";
        public const string WRITE_FLAG = ".WF";

        /// <summary>
        /// Access-mode values: 1 is read-write and 0 is read-only.
        /// </summary>
        public const byte READ_WRITE_MODE = 1;
        public const byte READ_ONLY_MODE = 0;
    }

}
