/*
 * Represents a command without fields whose ID, 50, is written inline rather than taken from
 * ComCardCommandIds.
 */
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace IxveRa.Commands
{
    public class Reboot : IWendyCommand, ByteSerializable
    {
        public Reboot()
        {
        }

        public ushort GetCmdId()
        {
            return 50;
        }
    }
}
