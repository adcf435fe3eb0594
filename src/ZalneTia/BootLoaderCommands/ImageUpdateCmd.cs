using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    /// <summary>
    /// No payload; sent with command id 111 after the last chunk, the card writes the received image
    /// and reports how far it is through ImageUpdateStatusCmd.
    /// </summary>
    public class ImageUpdateCmd : IWendyCommand, ByteSerializable
    {
        public ushort GetCmdId()
        {
            return 0x6F; //111
        }
    }
}
