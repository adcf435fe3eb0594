/*
 * Parameterless command identified by 0x65, which is 101, and carrying no payload fields.
 */
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    public class DoFirmwareCommand : IWendyCommand, ByteSerializable
    {
        public DoFirmwareCommand() { }
        public ushort GetCmdId()
        {
            return 0x65; //101
        }
    }
}
