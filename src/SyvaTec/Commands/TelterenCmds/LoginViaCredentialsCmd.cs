/*
 * Sends a login name and password and reads back the user's names, right bitmask and role: the
 * constructor validates both credentials, the two IncludeInStream strings form the request, and
 * HandleResponsePayload fills a LoginViaCredentialsCmdResult from the reply.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using System;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    public class LoginViaCredentialsCmd : IWendyCommandWithResponseData<LoginViaCredentialsCmdResult>
    {
        public LoginViaCredentialsCmd(string loginName, string password)
        {
            // Either check throws before anything is stored, so an instance always holds a login
            // name of 1 to 30 letters, digits or underscores and an ASCII password of at most 30
            // characters.
            CredentialValidationHelper.ValidateLoginName(loginName);
            CredentialValidationHelper.ValidatePassword(password);
            _loginName = loginName;
            _password = password;
        }

        public ushort GetCmdId()
        {
            return (ushort)BobCmd.LoginViaCredentials;
        }

        [IncludeInStream(StringLength = 32)]
        private string _loginName;

        [IncludeInStream(StringLength = 32)]
        private string _password;

        public LoginViaCredentialsCmdResult HandleResponsePayload(byte[] payloadBytes)
        {
            if (payloadBytes == null)
                throw new ArgumentNullException("payloadBytes is null");

            // A null payload throws above; the result object is created and filled in one call.
            return ByteSerializer.ByteSerializer.CreateAndFill<LoginViaCredentialsCmdResult>(payloadBytes);
        }
    }

    public class LoginViaCredentialsCmdResult : ByteSerializable
    {
        [IncludeInStream(StringLength = 32, Encoding = "utf-8")]
        private string _firstName;
        [IncludeInStream(StringLength = 32, Encoding = "utf-8")]
        private string _lastName;
        [IncludeInStream()]
        private UInt64 _rightBitmask;
        [IncludeInStream()]
        private byte _role;
        /// <summary>
        /// The array starts with three bytes, and no property exposes it.
        /// </summary>
        [IncludeInStream()]
        private byte[] _reserved = new byte[3];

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

        public UInt64 RightBitmask
        {
            get
            {
                return _rightBitmask;
            }
        }

        /// <summary>
        /// Raw byte role, whereas GetConnectionInfoCmdResult exposes its role as UserRoleType.
        /// </summary>
        public byte Role
        {
            get
            {
                return _role;
            }
        }
    }
}
