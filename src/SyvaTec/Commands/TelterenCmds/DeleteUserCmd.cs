/*
 * Builds a delete-user request whose only payload is the login name, which must pass
 * ValidateLoginName or the constructor throws.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    public class DeleteUserCmd : IWendyCommand
    {
        public DeleteUserCmd(string loginName)
        {
            CredentialValidationHelper.ValidateLoginName(loginName);
            _loginName = loginName;
        }

        public ushort GetCmdId()
        {
            return (ushort)BobCmd.DeleteUser;
        }

        [IncludeInStream(StringLength = 32)]
        private string _loginName;
    }
}
