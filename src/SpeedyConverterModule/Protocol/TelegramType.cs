/*
 * Ushort command identifiers for telegrams, numbered from 1. Each later entry is one higher, so
 * SET_DEFAULT_CFG_CMD is 13, and inserting an entry shifts every value after it.
 */
namespace SpeedyConverterModule.Protocol
{
    public enum TelegramType : ushort
    {
        GET_STATUS_CMD = 0x01,
        GET_CONFIG_CMD,
        GET_TIMEDATA_CMD,
        SET_CONFIG_CMD,
        CALIB_CMD,
        REGISTER_DATA_CMD,
        UNREGISTER_DATA_CMD,
        HEART_BT_CMD,
        PRERESET_CMD,
        SET_FCONFIG_CMD,
        GET_FCONFIG_CMD,
        AUTO_CONFIG_CMD,
        SET_DEFAULT_CFG_CMD
    }
}
