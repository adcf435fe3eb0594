using System;
using System.Linq;

namespace SpeedyConverterModule.Protocol.Telegrams
{
    /// <summary>
    /// One frame on the USB link, little endian:
    ///     Offset Length     Value
    ///     0      2          ProtocolID (1: request/response, 2: notification)
    ///     2      2          length of ProtocolData
    ///     4      length     ProtocolData
    /// A request's ProtocolData starts with the telegram id and the sequence id (2 bytes each), a
    /// response's with the telegram id, the sequence id and the result (2 bytes each), a
    /// notification's with its data type (4 bytes).
    /// </summary>
    public class ProtocolFrameTelegram
    {
        public const int HEADER_LENGTH = 4;

        public ushort ProtocolID { get; set; }

        public byte[] ProtocolData { get; set; }

        public int Length
        {
            get { return ProtocolData == null ? 0 : ProtocolData.Length; }
        }

        public byte[] GetBytes()
        {
            return BitConverter.GetBytes(ProtocolID)
                .Concat(BitConverter.GetBytes((ushort)Length))
                .Concat(ProtocolData ?? new byte[0])
                .ToArray();
        }

        /// <summary>
        /// Reads one frame; null when no byte arrived within the socket's read timeouts.
        /// </summary>
        public static ProtocolFrameTelegram ReadFromSocket(SpeedyFTDISocket socket)
        {
            byte[] header = socket.Read(HEADER_LENGTH);
            if (header.Length == 0)
            {
                return null;
            }
            if (header.Length < HEADER_LENGTH)
            {
                throw new ReadException(string.Format("Incomplete frame header: {0} of {1} bytes", header.Length, HEADER_LENGTH), false);
            }

            int length = BitConverter.ToUInt16(header, 2);
            byte[] data = length > 0 ? socket.Read(length) : new byte[0];
            if (data.Length < length)
            {
                throw new ReadException(string.Format("Incomplete frame: {0} of {1} bytes", data.Length, length), false);
            }

            return new ProtocolFrameTelegram()
            {
                ProtocolID = BitConverter.ToUInt16(header, 0),
                ProtocolData = data
            };
        }

        public override string ToString()
        {
            return string.Format("ProtocolID: {0}, Length: {1}", ProtocolID, Length);
        }
    }
}
