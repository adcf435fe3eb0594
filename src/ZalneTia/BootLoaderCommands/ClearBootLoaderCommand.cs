/*
 * Parameterless command that carries only the identifier 102, with no payload fields of its own.
 */
namespace ZalneTia.BootLoaderCommands
{
    using System.Runtime.ConstrainedExecution;
    using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
    using ByteSerializer;

    public class ClearBootLoaderCommand : IWendyCommand, ByteSerializable
    {
        public ushort GetCmdId()
        {
            return 102;
        }
    }

}
