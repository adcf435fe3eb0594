/*
 * Defines BlockAddress, a serializable three-part address made of a component byte, an index byte
 * and a 16-bit value ID, together with named byte codes for components and indexes. The three
 * public fields are marked for the byte stream, and the properties read and write those same
 * fields. ToShort and ToUInt pack the parts into integers, and Equals, GetHashCode and the
 * operators compare addresses by value. MalformedBlockException is a plain exception type with
 * message and inner-exception constructors.
 */
using ByteSerializer;
using System;

namespace DravaRia.AtgCommunication
{
    /// <summary>
    /// Value type in meaning but a reference type in C#, so a shared instance changed through a
    /// setter changes it for every holder; GetValueAddr returns a fresh instance instead.
    /// </summary>
    public class BlockAddress : ByteSerializable
    {
        /// <summary>
        /// Component codes are not unique: DIGITAL_INPUT and CC_RACK_CARD_CONF are both 2, and 11,
        /// 13 and 14 also have two names each. A byte cannot be mapped back to one name, and a
        /// switch cannot use two names of the same value as separate cases.
        /// </summary>
        public const byte COMPONENT_UNDEFINED = 0;
        public const byte COMPONENT_INPUT = 1;
        public const byte COMPONENT_DIGITAL_INPUT = 2;
        public const byte COMPONENT_CC_RACK_CARD_CONF = 2;
        public const byte COMPONENT_MEASUREMENT = 3;
        public const byte COMPONENT_STATUSMANAGER = 4;
        public const byte COMPONENT_ANALYSIS = 5;
        public const byte COMPONENT_MONITORING = 6;
        public const byte COMPONENT_ANALOG_OUTPUT = 7;
        public const byte COMPONENT_DIGITAL_OUTPUT = 8;
        public const byte COMPONENT_DISPLAY = 9;
        public const byte COMPONENT_METADATA = 10;
        public const byte COMPONENT_TESTVALUE_MANAGER = 11;
        public const byte COMPONENT_CC_NETWORK_CONF = 11;
        public const byte COMPONENT_CC_CARD_STATUS = 12;
        public const byte COMPONENT_CC_RACK_STATUS = 13;
        public const byte COMPONENT_LOGIC = 13;
        public const byte COMPONENT_FUNCTION = 14;
        public const byte COMPONENT_CC_REMOTE_LOGGING = 14;
        public const byte COMPONENT_SERVICE = 15;
        public const byte COMPONENT_TACH_IN = 16;
        public const byte COMPONENT_BLOCK_HEADER = 17;
        public const byte COMPONENT_MEASURE_COMB = 19;
        public const byte COMPONENT_INFO = 20;
        public const byte COMPONENT_MEAS_COMBSTATIC = 21;
        public const byte COMPONENT_EVENT_MESSAGES = 23;
        public const byte COMPONENT_STATUSDATA = 24;
        public const byte COMPONENT_SYSTEM_STATUSDATA = 25;
        public const byte COMPONENT_SPEEDSTATUSDATA = 32;
        public const byte COMPONENT_MEASURE_COMB_STATUS = 33;
        public const byte COMPONENT_ANALYSIS_STATUS = 34;
        public const byte COMPONENT_ERROR_STATUS = 35;
        public const byte COMPONENT_TEMPPROC_STATUS = 36;
        public const byte COMPONENT_PEAKVUE_STATUS = 37;
        public const byte COMPONENT_STATIC_STATUS = 38;
        public const byte COMPONENT_MEAS_COMBSTATIC_STATUS = 39;
        public const byte COMPONENT_TESTVAL_MGR_STATUS = 40;
        public const byte COMPONENT_LOGIC_STATUS = 41;
        public const byte COMPONENT_MONITORING_STATUS = 42;
        public const byte COMPONENT_CONVERTER_BLOCK = 45;
        public const byte COMPONENT_DELTA_DETECTION_BLOCK = 47;
        public const byte COMPONENT_DELTA_DETECTION_STATUS = 48;
        public const byte COMPONENT_STATIC_STATUS_EXT = 49;
        public const byte COMPONENT_THRESHOLDVALUE_BLOCK = 51;
        public const byte COMPONENT_SOFTWARE_SWITCH = 52;
        public const byte COMPONENT_SIMULATION_ACTIVE = 53;
        public const byte COMPONENT_SIMULATION_STATUS = 54;
        public const byte COMPONENT_MEAN_DIFF = 55;
        public const byte COMPONENT_MEAN_DIFF_STATUS = 56;
        public const byte COMPONENT_ANALYSIS_NOT_1ST_ORDER = 57;
        public const byte COMPONENT_SOFTWARE_INPUT = 59;
        public const byte COMPONENT_SOFTWARE_INPUT_ACTIVATE = 60;
        public const byte COMPONENT_REDUNDANCY = 63;
        public const byte COMPONENT_RUD_DATA = 64;
        public const byte COMPONENT_RUD = 65;
        public const byte COMPONENT_ERROR_MGR = 66;
        public const byte COMPONENT_ARITHMETIC = 67;
        public const byte COMPONENT_DATA_LOG_REQ = 70;
        public const byte COMPONENT_DATA_LOG = 71;
        public const byte COMPONENT_SNAPSHOT_REQ = 90;
        public const byte COMPONENT_SNAPSHOT = 91;

        #region Card Processor components

        /// <summary>
        /// Shares 20 with COMPONENT_INFO, so the card processor codes overlap the general range
        /// even though 160 to 164 stand apart.
        /// </summary>
        public const byte COMPONENT_VIRTUAL_CARDINFO = 20;
        public const byte COMPONENT_BOOTLOADER = 160;
        public const byte COMPONENT_TEST_VALUE = 161;
        public const byte COMPONENT_TEST_ASSERT = 162;
        public const byte COMPONENT_CONFIGURATION = 163;
        public const byte COMPONENT_SERNO_BLOCK = 164;

        #endregion

        #region Component names of not_1st_order block

        /// <summary>
        /// Same value as COMPONENT_ANALYSIS_NOT_1ST_ORDER, so either name yields 57 in an address.
        /// </summary>
        public const byte COMPONENT_NOT_1ST_ORDER = 57;
        public const byte COMPONENT_NOT_1ST_ORDER_STATE = 58;

        #endregion

        #region Virtual In Components
        public const byte COMPONENT_VIRTUAL_OUT = 94;
        #endregion

        #region Event Manager Components

        public const byte COMPONENT_EVENT_MGR = 97;
        public const byte COMPONENT_LOG_EVENT_MGR = 98;
        public const byte COMPONENT_LOG_EVENT_PROFILE_INDEPENDENTS = 99;

        #endregion

        #region Value Switch Components

        public const byte COMPONENT_VALUE_SWITCH = 100;

        #endregion

        #region new Monitoring Components

        public const byte COMPONENT_MONITORING_COK = 106;
        public const byte COMPONENT_MONITORING_COK_STATUS = 107;

        #endregion

        /// <summary>
        /// These codes reuse numbers already named above (17, 10, 3, 4, 12, 67), so the meaning of
        /// a component byte depends on which set of names the caller uses.
        /// </summary>
        public const byte COMPONENT_RC_APP_DEF = 17;
        public const byte COMPONENT_RC_BASIC_INFO = 10;

        public const byte COMPONENT_RC_CONFIG = 0x03;
        public const byte COMPONENT_RC_BASIC_CONFIG = 0x03;

        public const byte COMPONENT_RC_STATUS = 0x04;
        public const byte COMPONENT_CP_STATUS = 0x04;

        public const byte COMPONENT_RC_METADATA = 12;
        public const byte COMPONENT_RC_SERVICEDATA = 29;
        public const byte COMPONENT_RC_DEBUGDATA = 30;

        public const byte COMPONENT_RC_BUSINPUTS = 67;

        public const byte COMPONENT_NOT_USED = 255;

        /// <summary>
        /// Index codes overlap as well: 2, 3, 10, 11 and 27 each carry more than one name, so an
        /// index is read together with its component.
        /// </summary>
        public const byte INDEX_INACTIVE = 0;
        public const byte INDEX_CHANNEL_1 = 1;
        public const byte INDEX_CHANNEL_2 = 2;
        public const byte INDEX_CHANNEL_COMBINED = 3;

        public const byte INDEX_IP_CONFIG = 4;

        public const byte INDEX_VIRTUAL_CARD_INFO = 10;
        public const byte INDEX_VIRTUAL_UPDATE_TIME = 11;


        public const byte INDEX_MODBUS_SETTINGS = 3;
        public const byte INDEX_MACHINE_STUDIO = 10;
        public const byte INDEX_APP_INTERFACE = 11;
        public const byte INDEX_OPC_UA_NETWORK_SETTINGS_LAN1 = 12;
        public const byte INDEX_OPC_UA_SECURITY_SETTINGS_LAN1 = 2;

        public const byte INDEX_MODBUS_TCP_SETTINGS = 13;
        public const byte INDEX_MODBUS_RTU_SETTINGS = 14;
        public const byte INDEX_AUTODISCOVERY_SETTINGS = 15;
        public const byte INDEX_ATG_SERVICE_SETTINGS = 16;
        public const byte INDEX_SNTP_SERVICE_SETTINGS = 17;
        public const byte INDEX_MODBUS_HOLDING_SETTINGS = 18;
        public const byte INDEX_WEB_SERVER_SETTINGS = 19;


        #region COMPONENT_COMMUNICATION_INFO_PRO

        public const byte INDEX_COM_CARD_PRO_IP_CONFIG_LAN_2 = 20;

        public const byte INDEX_USER_OVERALL_STATUS = 21;
        public const byte INDEX_NETWORK_STATUS_LAN_1 = 22;

        #endregion

        #region COMPONENT_COMMUNICATION_STATUS_PRO

        public const byte INDEX_AUDITLOG_SYSLOG_CARD_STATUS = 23;
        public const byte INDEX_AUDITLOG_SYSLOG_SYSTEM_STATUS = 24;
        public const byte INDEX_AUDITLOG_FLASH_CARD_STATUS = 25;
        public const byte INDEX_AUDITLOG_FLASH_SYSTEM_STATUS = 26;
        public const byte INDEX_COM_CARD_PRO_LAN2_STATUS = 27;
        public const byte INDEX_MODBUS_TCP_SETTINGS_LAN_2 = 28;
        public const byte INDEX_NETWORK_STATUS_LAN_2 = 29;
        public const byte INDEX_OPC_UA_SECURITY_SETTINGS_LAN2 = 30;
        public const byte INDEX_OPC_UA_NETWORK_SETTINGS_LAN2 = 31;
        public const byte INDEX_AUDITLOG_SYSLOG_SETTINGS = 45;
        public const byte INDEX_ADMIN_METADATA = 46;
        /// <summary>
        /// A component code placed among index codes; its value 24 equals COMPONENT_STATUSDATA.
        /// </summary>
        public const byte COMPONENT_CP_SYSTEM_USE_NOTIFICATION = 24;
        public const byte INDEX_CP_SYSTEM_USE_NOTIFICATION = 1;

        public const byte INDEX_WEB_SERVER_INTERNAL_SETTINGS = 27;
        #endregion

        


        /// <summary>
        /// These fields are public so they can carry the stream attribute; the properties below add
        /// no checks.
        /// </summary>
        [IncludeInStream]
        public byte _Component;
        [IncludeInStream]
        public byte _Index;
        [IncludeInStream]
        public short _ValueID;

        /// <summary>
        /// Leaves all three parts zero, which matches COMPONENT_UNDEFINED, INDEX_INACTIVE and value
        /// ID 0.
        /// </summary>
        public BlockAddress() : base()
        {
        }

        /// <summary>
        /// With only a component, the address gets INDEX_INACTIVE and value ID 0.
        /// </summary>
        public BlockAddress(byte comp, byte idx = INDEX_INACTIVE, short value = 0)
            : this()
        {
            _Component = comp;
            _Index = idx;
            Valueid = value;
        }

        public byte Component { get { return _Component; } set { _Component = value; } }

        public byte Index { get { return _Index; } set { _Index = value; } }

        public short Valueid { get { return _ValueID; } set { _ValueID = value; } }

        /// <summary>
        /// Places Component in the high byte and Index in the low byte and drops the value ID.
        /// Example: 3.2.x gives 0x0302 = 770. Components of 128 or more give a negative short: 160
        /// gives 40960, which wraps to -24576.
        /// </summary>
        public short ToShort()
        {
            return (short)((Component << 8) + Index);
        }

        public uint ToUInt()
        {
            // Component fills bits 24 to 31, Index bits 16 to 23 and the value ID bits 0 to 15.
            // Example: 3.2.1 gives 770 * 65536 + 1 = 50462721. The ushort cast keeps a negative
            // value ID in the low half, so -1 becomes 65535 and does not spread into the upper
            // bits.
            return (((uint)Component << 8) + Index) * 65536 + (ushort)Valueid;
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for any other type, so such comparisons return false.
            return Equals(obj as BlockAddress);
        }

        /// <summary>
        /// Compares all three fields, so addresses that differ only in value ID are unequal.
        /// </summary>
        public bool Equals(BlockAddress obj)
        {
            if (obj == null)
                return false;

            return (obj._Component == _Component) &&
                   (obj._Index == _Index) &&
                   (obj._ValueID == _ValueID);
        }

        public override int GetHashCode()
        {
            // Equal addresses give equal hashes because each field enters. Swapped component and
            // index, such as 1.2.0 and 2.1.0, give the same hash 3. The short value ID is
            // sign-extended to int before the XOR.
            return _Component ^ _Index ^ _ValueID;
        }

        /// <summary>
        /// The object casts make the checks reference comparisons; writing a == b or a == null here
        /// would call this operator again and recurse. Two null operands return true from the first
        /// check.
        /// </summary>
        public static bool operator ==(BlockAddress a, BlockAddress b)
        {
            //Reference equals!
            if ((object)a == (object)b)
                return true;

            //Check null!
            if (a as object == null || b as object == null)
                return false;
            //else -> a & b aren't null -> use Equals()!
            return a.Equals(b);
        }

        public static bool operator !=(BlockAddress a, BlockAddress b)
        {
            // Defined through == so the two operators never disagree.
            return !(a == b);
        }

        /// <summary>
        /// This returns a new address, so the component and index are shared but this instance
        /// stays unchanged. Without an argument it addresses value 1, the block's output value.
        /// </summary>
        public BlockAddress GetValueAddr(short value_ID = 1)
        {
            return new BlockAddress(Component, Index, value_ID);
        }

        public override string ToString()
        {
            // Prints decimal parts separated by dots, such as "3.2.1", and a negative value ID
            // keeps its sign, such as "3.2.-1".
            return String.Format("{0}.{1}.{2}",
                                 Component.ToString(),
                                 Index.ToString(),
                                 Valueid.ToString());
        }

    }

    /// <summary>
    /// Adds nothing to Exception beyond passing the message and an optional inner exception to the
    /// base constructors.
    /// </summary>
    public class MalformedBlockException : Exception
    {
        public MalformedBlockException(string msg) : base(msg)
        {
        }

        public MalformedBlockException(string msg, Exception innerException) : base(msg, innerException)
        {
        }
    }
}
