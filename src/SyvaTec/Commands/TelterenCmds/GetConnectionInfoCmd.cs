/*
 * Requests information about the current connection: the command sends no fields of its own, and
 * HandleResponsePayload has the ByteSerializer create a GetConnectionInfoCmdResult and fill it
 * from the reply bytes.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using CommonCalculationInterface;
using System;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    public class GetConnectionInfoCmd : IWendyCommandWithResponseData<GetConnectionInfoCmdResult>
    {
        public ushort GetCmdId()
        {
            return (ushort)BobCmd.GetConnectionInfoCmdId;
        }

        public GetConnectionInfoCmdResult HandleResponsePayload(byte[] payloadBytes)
        {
            if (payloadBytes == null)
                throw new ArgumentNullException("payloadBytes", "payloadBytes is null");

            // A null payload has already thrown above, so CreateAndFill always receives an array.
            return ByteSerializer.ByteSerializer.CreateAndFill<GetConnectionInfoCmdResult>(payloadBytes);
        }
    }

    /// <summary>
    /// Read-only view of the reply: nothing in this class assigns its fields, so they hold whatever
    /// the serializer fills in.
    /// </summary>
    public class GetConnectionInfoCmdResult : ByteSerializable
    {
        [IncludeInStream()]
        private ConnectionType _connectionType;
        [IncludeInStream()]
        private UserRoleType _role;
        /// <summary>
        /// No property exposes this value.
        /// </summary>
        [IncludeInStream()]
        private short _reserved;
        /// <summary>
        /// Exposed unchanged as RightBitmask; this class does not interpret its bits.
        /// </summary>
        [IncludeInStream()]
        private UInt64 _rightBitmask;
        [IncludeInStream(StringLength = 32)]
        private string  _loginName;

        public UInt64 RightBitmask
        {
            get
            {
                return _rightBitmask;
            }
        }

        public UserRoleType Role
        {
            get
            {
                return _role;
            }
        }

        public string LoginName
        {
            get
            {
                return _loginName;
            }
        }

        public ConnectionType ConnectionType
        {
            get
            {
                return _connectionType;
            }
        }
    }
}
