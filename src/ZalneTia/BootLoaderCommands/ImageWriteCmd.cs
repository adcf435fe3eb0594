using System;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    /// <summary>
    /// One chunk of an image for the bootloader of a monitor or temperature card: a 4-byte address,
    /// then count bytes of the image from offset; sent with command id 110.
    /// </summary>
    public class ImageWriteCmd : IWendyCommand, ByteSerializable, CustomByteSerializable
    {
        private uint _address;
        private byte[] _buffer;

        public ImageWriteCmd()
        {

        }

        public ImageWriteCmd(uint address, byte[] image, int offset, int count)
        {
            _address = address;
            _buffer = new byte[count];
            Array.Copy(image, offset, _buffer, 0, count);
        }

        public ushort GetCmdId()
        {
            return 0x6E; //110
        }

        public int GetByteLength(IncludeInStreamAttribute info)
        {
            return _buffer.Length + 4;
        }

        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            byte[] arr = new byte[_buffer.Length + 4];
            Array.Copy(BitConverter.GetBytes(_address), 0, arr, 0, 4);
            Array.Copy(_buffer, 0, arr, 4, _buffer.Length);
            return arr;
        }

        public void Deserialize(byte[] input, IncludeInStreamAttribute info)
        {
            _address = BitConverter.ToUInt32(input, 0);
            _buffer = new byte[input.Length - 4];
            Array.Copy(input, 4, _buffer, 0, input.Length - 4);
        }
    }
}
