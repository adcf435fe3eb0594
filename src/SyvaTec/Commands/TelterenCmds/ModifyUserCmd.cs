/*
 * Builds a modify-user request that updates the names, role and enabled flag for a login; it
 * carries no password, so no password check runs.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using System;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    public class ModifyUserCmd : IWendyCommand
    {
        public ModifyUserCmd(string loginName, string firstName, string lastName, byte role, byte accountEnabled)
        {
            CredentialValidationHelper.ValidateLoginName(loginName);
            _loginName = loginName;
            // A null first or last name throws ArgumentNullException; any other string is stored
            // as given.
            _firstName = firstName ?? throw new ArgumentNullException(nameof(firstName));
            _lastName = lastName ?? throw new ArgumentNullException(nameof(lastName));
            // Role and enabled flag are stored as given; there is no OPC_UA test, since no
            // password-change flag is sent.
            _role = role;
            _accountEnabled = accountEnabled;
        }

        public ushort GetCmdId()
        {
            return (ushort)BobCmd.ModifyUser;
        }

        [IncludeInStream(StringLength = 32)]
        private string _loginName;
        [IncludeInStream(StringLength = 32, Encoding = "utf-8")]
        private string _firstName;
        [IncludeInStream(StringLength = 32, Encoding = "utf-8")]
        private string _lastName;
        [IncludeInStream()]
        private byte _role;
        [IncludeInStream()]
        private byte _accountEnabled;
        /// <summary>
        /// The two reserved bytes stay zero.
        /// </summary>
        [IncludeInStream()]
        private byte _reserved1;
        [IncludeInStream()]
        private byte _reserved2;
    }
}
