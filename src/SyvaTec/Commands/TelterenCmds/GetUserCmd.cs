/*
 * Looks up one user by login name: the constructor validates the name and stores it as the only
 * request field, and HandleResponsePayload builds a GetUserCmdResult from the reply through the
 * ByteSerializer.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using System;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    public class GetUserCmd : IWendyCommandWithResponseData<GetUserCmdResult>
    {
        public GetUserCmd(string loginName)
        {
            CredentialValidationHelper.ValidateLoginName(loginName);
            _loginName = loginName;
        }

        public ushort GetCmdId()
        {
            return (ushort)BobCmd.GetUser;
        }

        public GetUserCmdResult HandleResponsePayload(byte[] payloadBytes)
        {
            // Null is rejected before CreateAndFill is called.
            if (payloadBytes == null)
                throw new ArgumentNullException("payloadBytes is null");

            return ByteSerializer.ByteSerializer.CreateAndFill<GetUserCmdResult>(payloadBytes);
        }


        [IncludeInStream(StringLength = 32)]
        private string _loginName;
    }

    /// <summary>
    /// Reply that holds the user's names, role and flags; nothing in this class assigns them, and
    /// the properties only read them.
    /// </summary>
    public class GetUserCmdResult : ByteSerializable
    {
        /// <summary>
        /// Names are read as UTF-8, while the request commands limit login names to ASCII through
        /// the validation helper.
        /// </summary>
        [IncludeInStream(StringLength = 32, Encoding = "utf-8")]
        private string _firstName;
        [IncludeInStream(StringLength = 32, Encoding = "utf-8")]
        private string _lastName;
        [IncludeInStream()]
        private byte _role;
        [IncludeInStream()]
        private byte _accountEnabled;
        [IncludeInStream()]
        private byte _forcePasswordChange;
        /// <summary>
        /// Read from the reply, but no property exposes it.
        /// </summary>
        [IncludeInStream()]
        private byte _option;

        public string FirstName
        {
            get
            {
                return _firstName;
            }
        }

        public string LastName
        {
            get
            {
                return _lastName;
            }
        }

        /// <summary>
        /// Returned as a raw byte; this class does not map it to UserRoleType.
        /// </summary>
        public byte Role
        {
            get
            {
                return _role;
            }
        }

        public byte AccountEnabled
        {
            get
            {
                return _accountEnabled;
            }
        }

        public byte ForcePasswordChange
        {
            get
            {
                return _forcePasswordChange;
            }
        }
    }
}
