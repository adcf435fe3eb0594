using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    /// <summary>
    /// Erases the EEPROM of a card in its bootloader: a 4-byte offset and a 4-byte length (0 and 0,
    /// as the updater sends them: all of it); sent with command id 131.
    /// </summary>
    public class EraseEepromCmd : IWendyCommand, ByteSerializable
    {
        [IncludeInStream]
        private uint _offset;
        [IncludeInStream]
        private uint _length;

        public EraseEepromCmd(uint offset, uint length)
        {
            _offset = offset;
            _length = length;
        }

        public ushort GetCmdId()
        {
            return 0x83; //131
        }
    }
}
