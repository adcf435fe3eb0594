/*
 * Command with an arbitrary id and a raw byte body that is written out as is; nothing is read back
 * from a reply.
 */
using ByteSerializer;
using System.Linq;

namespace WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol
{
    public class DebugCommand : IWendyCommand, CustomByteSerializable
    {
        #region Fields
        private ushort _cmdId;

        private byte[] _body;
        #endregion

        public DebugCommand(ushort cmdId, byte[] body = null)
        {
            _cmdId = cmdId;
            // A null body becomes an empty array, so the length and serialize calls never see
            // null.
            _body = body ?? new byte[0];
        }

        #region CustomByteSerializer

        public void Deserialize(byte[] intput, IncludeInStreamAttribute info)
        {
            //Nothing to be done, because the body will not be handled in the protocols. 
        }

        public int GetByteLength(IncludeInStreamAttribute info)
        {
            return _body.Length;
        }

        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            // ToArray returns a new array, so callers cannot alter the stored body through the
            // result.
            return _body.ToArray();
        }
        #endregion

        public ushort GetCmdId()
        {
            return _cmdId;
        }
    }
}
