/*
 * Command that asks for an SNTP connection test, carrying an address packed into a uint and a port
 * number as stream fields.
 */
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SeldaRen.Commands
{
    public class TestSNTPConnection : IWendyCommand, ByteSerializable
    {
        public TestSNTPConnection(uint _ipAddr, ushort _portNo)
        {
            // The address is stored exactly as the caller packed it; no byte-order conversion
            // happens here.
            IPAddress = _ipAddr;
            PortNo = _portNo;
        }

        public ushort GetCmdId()
        {
            return SystemCardCommandIds.TEST_SNTP_CONNECTION;
        }

        [IncludeInStream]
        private uint _ipAddress;

        [IncludeInStream]
        public ushort _portNo;

        public uint IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        public ushort PortNo
        {
            get { return _portNo; }
            set { _portNo = value; }
        }
    }
}
