/*
 * Command that declares no stream fields and reports the force-SNTP-update identifier from
 * SystemCardCommandIds.
 */
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SeldaRen.Commands
{
    public class ForceSNTPUpdate : IWendyCommand, ByteSerializable
    {
        public ushort GetCmdId()
        {
            return SystemCardCommandIds.FORCE_SNTP_UPDATE;
        }
    }
}
