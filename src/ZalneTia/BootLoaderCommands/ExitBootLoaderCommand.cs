/*
 * Parameterless command identified by 0x81, which is 129, with no payload.
 */
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    public class ExitBootLoaderCommand : IWendyCommand, ByteSerializable
    {
        public ushort GetCmdId()
        {
            return 0x81; //129
        }
    }
}
