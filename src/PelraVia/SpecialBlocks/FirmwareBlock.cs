/*
 * Holds a fixed-size firmware image that registers as block type 100 and supplies its own byte
 * serialization. The buffer starts as all 0xff bytes, and file or array contents are copied over
 * its start.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using System;
using System.IO;
using System.Threading.Tasks;

namespace PelraVia.SpecialBlocks
{
    [BlockType(100u)]
    public class FirmwareBlock : AbstractBlock, CustomByteSerializable
    {
        #region Constants

        private const int PAYLOAD_LEN = 1015808;
        #endregion

        private byte[] data;

        public FirmwareBlock()
        {
            data = new byte[PAYLOAD_LEN];

            // Bytes that no copied data reaches keep 0xff.
            Parallel.For(0, PAYLOAD_LEN, index => data[index] = 0xff);
        }

        public FirmwareBlock(string fileName)
            : this(File.ReadAllBytes(fileName))
        { }

        public FirmwareBlock(byte[] data)
            : this()
        {
            // Input longer than PAYLOAD_LEN makes Array.Copy throw.
            Array.Copy(data, this.data, data.Length);
        }

        #region CustomByteSerializable Members

        public int GetByteLength(IncludeInStreamAttribute info)
        {
            return PAYLOAD_LEN;
        }

        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            // Returns the internal array itself, so changes by the caller alter this block.
            return data;
        }

        public void Deserialize(byte[] input, IncludeInStreamAttribute info)
        {
            // Bytes past input.Length keep their previous contents.
            Array.Copy(input, data, input.Length);
        }

        #endregion
    }
}
