/*
 * Builds a change-own-password request that carries the login name, old password and new password
 * as three stream strings, each 32 long.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    public class ChangeOwnPasswordCmd : IWendyCommand
    {
        public ChangeOwnPasswordCmd(string loginName, string oldPassword, string newPassword)
        {
            // All three checks run before any field is assigned: each password must be non-null
            // ASCII of at most 30 characters, and the login name must match the helper's pattern.
            CredentialValidationHelper.ValidateLoginName(loginName);
            CredentialValidationHelper.ValidatePassword(oldPassword);
            CredentialValidationHelper.ValidatePassword(newPassword);

            _loginName = loginName;
            _oldPassword = oldPassword;
            _newPassword = newPassword;
        }

        public ushort GetCmdId()
        {
            return (ushort)BobCmd.ChangeOwnPassword;
        }

        [IncludeInStream(StringLength = 32)]
        private string _loginName;
        [IncludeInStream(StringLength = 32)]
        private string _oldPassword;
        [IncludeInStream(StringLength = 32)]
        private string _newPassword;
    }
}
