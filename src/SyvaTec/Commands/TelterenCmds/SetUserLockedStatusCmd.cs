/*
 * Builds a set-user-locked-state request from a login name and a lock byte, both stored as given
 * and readable back through properties.
 */
using PelraVia.GeneratedCode;
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Commands.TelterenCmds
{
    class SetUserLockedStatusCmd : IWendyCommand
    {
        public SetUserLockedStatusCmd(string loginName, byte lockedState)
        {
            _loginName = loginName;
            _lockedState = lockedState;
        }

        public string LoginName
        { 
            get
            {
                return _loginName;
            }
        }
        public byte LockedState
        { 
            get
            {
                return _lockedState;
            }
        }

        public ushort GetCmdId()
        {
            return (ushort)BobCmd.SetUserLockedState;
        }

        [IncludeInStream(StringLength = 32)]
        private string _loginName;
        /// <summary>
        /// Sent as a raw byte; this class gives its values no meaning.
        /// </summary>
        [IncludeInStream()]
        private byte _lockedState;
        /// <summary>
        /// Three-byte reserved array, all zero from creation.
        /// </summary>
        [IncludeInStream()]
        private byte[] _reserved = new byte[3];
    }
}
