/*
 * Builds a change-user-password request that sets a new password for a named login without sending
 * the old one.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    public class ChangeUserPasswordCmd : IWendyCommand
    {
        public ChangeUserPasswordCmd(string loginName, string newPassword, byte forcePasswordChange)
        {
            // Throws before any assignment if either value fails validation.
            CredentialValidationHelper.ValidateLoginName(loginName);
            CredentialValidationHelper.ValidatePassword(newPassword);

            _loginName = loginName;
            _newPassword = newPassword;
            // Passed through as given; there is no OPC_UA test as in AddUserCmd, because this
            // command carries no role.
            _forcePasswordChange = forcePasswordChange;
        }

        public ushort GetCmdId()
        {
            return (ushort)BobCmd.ChangeUserPassword;
        }

        [IncludeInStream(StringLength = 32)]
        private string _loginName;
        [IncludeInStream(StringLength = 32)]
        private string _newPassword;
        [IncludeInStream()]
        private byte _forcePasswordChange;
        /// <summary>
        /// The three reserved bytes are never assigned and go out as zero.
        /// </summary>
        [IncludeInStream()]
        private byte _reserved1;
        [IncludeInStream()]
        private byte _reserved2;
        [IncludeInStream()]
        private byte _reserved3;
    }
}
