/*
 * Parameterless reboot command whose identifier is the literal 50 rather than a
 * SystemCardCommandIds constant.
 */
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SeldaRen.Commands
{
    public class Reboot : IWendyCommand, ByteSerializable
    {
        public ushort GetCmdId()
        {
            return 50;
        }
    }
}
