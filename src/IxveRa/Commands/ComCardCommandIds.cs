/*
 * Gathers the ushort command IDs that three command classes return from GetCmdId.
 */
namespace IxveRa.Commands
{
    public class ComCardCommandIds
    {
        public const ushort SET_TIME = 102;
        public const ushort SET_PASSWORD = 103;
        public const ushort ENABLE_TELNET_SERVICE = 201;
    }
}
