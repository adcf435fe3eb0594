/*
 * Frames one transport message as a 12-byte header plus a payload. Send writes it to a physical
 * layer, and Recv reads one back by taking the header first and then the payload length that
 * header announces.
 */
using DravaRia.AtgCommunication;
using System;

namespace AtgCommonModule.AtgComInterface
{
    public class TransportLayerPackage
    {
        /// <summary>
        /// Sent as the first header byte; it is 1 unless the package came from Recv.
        /// </summary>
        byte _version = 1;
        byte _flags;
        ushort _destinationAddress;
        ushort _sourceAddress;
        ushort _protocolId;
        byte[] _payload;

        public void Send(IPhysicalLayer physicalLayer)
        {
            // The header holds the version and flags, then the destination, source and protocol id
            // as 2 bytes each, then the total length as 4 bytes, all in BitConverter's machine
            // byte order. A 2-byte payload gives a length of 14.
            var buff = new byte[Payload.Length + 12];

            buff[0] = _version;
            buff[1] = _flags;
            Array.Copy(BitConverter.GetBytes(DestinationAddress), 0, buff, 2, 2);
            Array.Copy(BitConverter.GetBytes(SourceAddress), 0, buff, 4, 2);
            Array.Copy(BitConverter.GetBytes(ProtocolId), 0, buff, 6, 2);
            Array.Copy(BitConverter.GetBytes(buff.Length), 0, buff, 8, 4);
            Array.Copy(Payload, 0, buff, 12, Payload.Length);

            physicalLayer.Write(buff);
        }

        public static TransportLayerPackage Recv(IPhysicalLayer physicalLayer)
        {
            var buff = physicalLayer.Read(12);

            TransportLayerPackage datagram = new TransportLayerPackage();
            datagram._version = buff[0];
            datagram._flags = buff[1];
            datagram.DestinationAddress = BitConverter.ToUInt16(buff, 2);
            datagram.SourceAddress = BitConverter.ToUInt16(buff, 4);
            datagram.ProtocolId = BitConverter.ToUInt16(buff, 6);
            var len = BitConverter.ToInt32(buff, 8);
            // The length counts the header, so anything under 12 is rejected, and exactly 12 reads
            // an empty payload.
            if(len < 12)
            {
                throw new Exception("Invalid TransportLayerPackage: Wrong len");;
            }
            datagram.Payload = physicalLayer.Read(len-12);

            return datagram;
        }

        public ushort DestinationAddress
        {
            get { return _destinationAddress; }
            set { _destinationAddress = value; }
        }

        public ushort SourceAddress
        {
            get { return _sourceAddress; }
            set { _sourceAddress = value; }
        }

        public ushort ProtocolId
        {
            get { return _protocolId; }
            set { _protocolId = value; }
        }

        public byte[] Payload
        {
            get { return _payload; }
            set { _payload = value; }
        }

    }
}
