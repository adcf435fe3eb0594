/*
 * Two commands that expect response data: one hands the payload back unchanged as a byte array,
 * and the other decodes it as UTF-8 text.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using System;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    class GetAuditLogsCmd : IWendyCommandWithResponseData<byte[]>
    {
        public ushort GetCmdId()
        {
            return (ushort)BobCmd.AuditLogControl;
        }

        public byte[] HandleResponsePayload(byte[] payloadBytes)
        {
            if (payloadBytes == null)
                throw new ArgumentNullException(nameof(payloadBytes));

            // The same array instance is returned, not a copy.
            return payloadBytes;
        }
    }

    public class SendSyslogTestMessageCmd : IWendyCommandWithResponseData<string>
    {
        public ushort GetCmdId()
        {
            return (ushort)BobCmd.SendSyslogTestMessage;
        }

        public string HandleResponsePayload(byte[] payloadBytes)
        {
            if (payloadBytes == null)
                throw new ArgumentNullException(nameof(payloadBytes));

            // An empty payload decodes to an empty string.
            return Encoding.UTF8.GetString(payloadBytes);
        }
    }
}
