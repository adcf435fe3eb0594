/*
 * Parameterless bootloader command that carries only the identifier 202, with no payload fields.
 */
using System.Runtime.ConstrainedExecution;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    public class ClearBootLoaderBootLoaderCommand : IWendyCommand, ByteSerializable
    {
        public ushort GetCmdId()
        {
            return 202;
        }
    }
}
