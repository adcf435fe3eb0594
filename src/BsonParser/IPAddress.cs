/*
 * Wraps a four-byte array, and Octet1 to Octet4 read and write bytes 0 to 3 of it.
 */
using System.Net;

namespace BsonParser
{
    public class IPAddress
    {
        /// <summary>
        /// Returns the array itself, so a write through it changes the octets.
        /// </summary>
        public byte[] Data { get { return data; } }

        public byte Octet1 { get { return Data[0]; } set { Data[0] = value; } }
        public byte Octet2 { get { return Data[1]; } set { Data[1] = value; } }
        public byte Octet3 { get { return Data[2]; } set { Data[2] = value; } }
        public byte Octet4 { get { return Data[3]; } set { Data[3] = value; } }

        byte[] data = new byte[4];
    }
}
