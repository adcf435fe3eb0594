/*
 * Enums for an STM bootloader exchange: response bytes, command codes and flash progress states.
 * The response and command values are sent or matched as raw bytes. The flash states ascend in
 * listed order, from START to CANCELLED, so later states have higher numbers.
 */
using log4net;

namespace SpeedyConverterModule.STMBoot
{
    public enum STResps
    {
        ACK = 0x79,
		NACK = 0x1F,
    };

    public enum STCmds
    {
        INIT =      0x7F,
        GET =       0x0,
        GET_PROT =  0x01,
        GET_ID =    0x02,
        READ =      0x11,
        GO =        0x21,
        WRITE =     0x31,
        ERASE =     0x43,
        EXT_ERASE =     0x44,
        WR_PROTECT =    0x63,
        WR_UNPROTECT =  0x73,
        RD_PROTECT =    0x82,
        RD_UNPROTECT =  0x92,
    };

    /// <summary>
    /// Values ascend in listed order, so a later state always has a larger number than an earlier
    /// one.
    /// </summary>
    public enum FlashStates
    {
        START = 0x01,
        INITIALIZING = 0x5,
        INITIALIZED = 0x0A,
        ERASING = 0x0B,
        ERASED = 0x32,
        WRITING = 0x33,
        WRITTEN = 0x5A,
        JUMPING = 0x5C,
        JUMPED = 0x5F,
        CANCELLED = 0x64,
    };
}
