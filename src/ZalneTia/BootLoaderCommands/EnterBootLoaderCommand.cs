/*
 * Parameterless command identified by 0x80, which is 128, with no payload.
 */
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    public class EnterBootLoaderCommand : IWendyCommand, ByteSerializable
    {
        public ushort GetCmdId()
        {
            return 0x80; //128
        }
    }
}
