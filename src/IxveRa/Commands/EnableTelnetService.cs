/*
 * Represents a command with no fields or constructor arguments, identified only by GetCmdId
 * returning ENABLE_TELNET_SERVICE (201).
 */
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace IxveRa.Commands
{
    public class EnableTelnetService : IWendyCommand, ByteSerializable
    {
        public EnableTelnetService()
        {
        }

        public ushort GetCmdId()
        {
            return ComCardCommandIds.ENABLE_TELNET_SERVICE;
        }
    }
}
