/*
 * Command execution result codes as ushort constants, where 0 means OK. The values are not
 * contiguous: they jump from 0x6 to 0x16 and then from 0x1B to 0x28. Code that maps them to
 * messages or tables must not assume a dense range.
 */
namespace DravaRia.AtgCommunication
{
  public class EnhancedCommandExecutionErrorCodes
  {
    public const ushort OK = 0x0;
    public const ushort INVALID_CMD = 0x1;
    public const ushort BUSY = 0x2;
    public const ushort NOT_EXECUTED = 0x3;
    public const ushort NO_RIGHTS = 0x4;
    public const ushort INVALID_PARAM = 0x5;
    public const ushort FWUPDATE_NOBOOTLOADER = 0x6;
    public const ushort INVALID_LOGIN_NAME = 0x16;
    public const ushort USER_LIST_ALREADY_FULL = 0x17;
    public const ushort REMOVE_LAST_ADMIN = 0x18;
    public const ushort FORCE_PASSWORD_CHANGE = 0x19;
    public const ushort INVALID_SYSTEM_PROGRAM_STATE = 0x1A;
    public const ushort INVALID_DATA_DIODE_STATE = 0x1B;
    public const ushort FWUPDATE_FLASH_ERROR_RC = 0x28;
  }
}
