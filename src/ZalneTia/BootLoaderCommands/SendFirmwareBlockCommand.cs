/*
 * Command 0x64 (100) with the same layout as the bootloader block command: a four-byte host-order
 * offset followed by the raw firmware block.
 */
using System;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    public class SendFirmwareBlockCommand : IWendyCommand, ByteSerializable, CustomByteSerializable
    {
        private byte[] _buffer;
        private uint _offset;

        public SendFirmwareBlockCommand()
        {

        }

        public SendFirmwareBlockCommand(byte[] buffer, uint offset)
        {
            _buffer = buffer;
            _offset = offset;
        }


        public ushort GetCmdId()
        {
            return 0x64;
        }


        /// <summary>
        /// Needs _buffer set first, by the two-argument constructor or by Deserialize. The extra 4
        /// bytes are the offset.
        /// </summary>
        public int GetByteLength(IncludeInStreamAttribute info)
        {
            return _buffer.Length + 4;
        }

        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            // For example, a 128-byte block at offset 512 serializes to 132 bytes, with the offset
            // in bytes 0 to 3.
            byte[] arr = new byte[_buffer.Length + 4];
            Array.Copy(BitConverter.GetBytes(_offset), 0, arr, 0, 4);
            Array.Copy(_buffer, 0, arr, 4, _buffer.Length);
            return arr;
        }

        public void Deserialize(byte[] input, IncludeInStreamAttribute info)
        {
            _offset = BitConverter.ToUInt32(input, 0);
            // Everything after the four offset bytes becomes the block. Input shorter than four
            // bytes throws.
            _buffer = new byte[input.Length - 4];
            Array.Copy(input, 4, _buffer, 0, input.Length - 4);
        }

    }
}
