/*
 * Bootloader command 0xC8 (200) that carries one firmware block and the offset where it belongs,
 * using its own byte layout. The layout is a four-byte offset in BitConverter's host byte order,
 * followed by the raw block.
 */
using System;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    public class SendBootloaderFirmwareBlockCommand : IWendyCommand, ByteSerializable, CustomByteSerializable
    {
        private byte[] _buffer;
        private uint _offset;

        public SendBootloaderFirmwareBlockCommand()
        {

        }

        public SendBootloaderFirmwareBlockCommand(byte[] buffer, uint offset)
        {
            _buffer = buffer;
            _offset = offset;
        }


        public ushort GetCmdId()
        {
            return 0xC8; //200
        }


        /// <summary>
        /// Needs _buffer set first, by the two-argument constructor or by Deserialize.
        /// </summary>
        public int GetByteLength(IncludeInStreamAttribute info)
        {
            return _buffer.Length + 4;
        }

        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            // For example, a 256-byte block at offset 0x1000 gives a 260-byte array, with the
            // offset in bytes 0 to 3.
            byte[] arr = new byte[_buffer.Length + 4];
            Array.Copy(BitConverter.GetBytes(_offset), 0, arr, 0, 4);
            Array.Copy(_buffer, 0, arr, 4, _buffer.Length);
            return arr;
        }

        public void Deserialize(byte[] input, IncludeInStreamAttribute info)
        {
            _offset = BitConverter.ToUInt32(input, 0);
            // Input shorter than four bytes fails on the offset read. Exactly four bytes gives an
            // empty block.
            _buffer = new byte[input.Length - 4];
            Array.Copy(input, 4, _buffer, 0, input.Length - 4);
        }

    }
}
