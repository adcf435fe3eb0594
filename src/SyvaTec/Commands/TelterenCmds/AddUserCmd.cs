/*
 * Builds the add-user request: the constructor checks the login name and password through
 * CredentialValidationHelper, rejects null names and stores each value in an IncludeInStream field
 * that the ByteSerializer carries as the payload, while GetCmdId supplies the command number.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using System;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    public class AddUserCmd : IWendyCommand
    {
        public AddUserCmd(string loginName, string firstName, string lastName, string password, byte role, byte accountEnabled, byte forcePasswordChange)
        {
            // Both checks run before any field is set, so a bad login name or password throws
            // here, and the helper also throws on a null password.
            CredentialValidationHelper.ValidateLoginName(loginName);
            CredentialValidationHelper.ValidatePassword(password);
            _loginName = loginName;
            _firstName = firstName ?? throw new ArgumentNullException(nameof(firstName));
            _lastName = lastName ?? throw new ArgumentNullException(nameof(lastName));
            _password = password ?? throw new ArgumentNullException(nameof(password));
            _role = role;
            _accountEnabled = accountEnabled;
            _forcePasswordChange = forcePasswordChange;
            // An OPC_UA role with any nonzero forcePasswordChange, for example 1, throws, so such
            // a command is never constructed.
            if(_role == (int)UserRoleType.OPC_UA && _forcePasswordChange != 0)
            {
                throw new ArgumentException("A OPC_UA user cannot have activated forcePasswordChange");
            }
        }

        public ushort GetCmdId()
        {
            return (ushort)BobCmd.AddUser;
        }

        [IncludeInStream(StringLength = 32)]
        private string _loginName;
        [IncludeInStream(Encoding = "utf-8", StringLength = 32)]
        private string _firstName;
        [IncludeInStream(Encoding = "utf-8", StringLength = 32)]
        private string _lastName;
        [IncludeInStream(StringLength = 32)]
        private string _password;
        [IncludeInStream()]
        private byte _role;
        [IncludeInStream()]
        private byte _accountEnabled;
        [IncludeInStream()]
        private byte _forcePasswordChange;
        /// <summary>
        /// Never assigned, so it stays zero.
        /// </summary>
        [IncludeInStream()]
        private byte _reserved;
    }
}
