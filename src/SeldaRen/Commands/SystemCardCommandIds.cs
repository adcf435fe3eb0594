/*
 * Numeric identifiers that the system card commands return from GetCmdId; the reboot command's 50
 * is not listed here.
 */
namespace SeldaRen.Commands
{
    public class SystemCardCommandIds
    {
        public const ushort SET_TIME                  = 102;
        public const ushort SET_PASSWORD              = 103;
        public const ushort SET_LICENSE               = 105;
        public const ushort TEST_SNTP_CONNECTION      = 301;
        public const ushort FORCE_SNTP_UPDATE         = 302;
    }
}
