using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    /// <summary>
    /// SpeedyConverter: Reset system
    /// Request telegram payload:
    ///     Offset  Length  Data type  Value    0        2      USHORT_LE  0‚1,  Parameter: 0x10|0x1, no SystemReset
    ///                                                                               0x20|0x1, with SystemReset
    /// message should not have acknowledge. instead, after sending this command,
    /// the following command can be send after at least 100 ms.
    /// </summary>
    public class PreResetCmd : AbstractCommand
    {
        public PreResetCmd()
            : base(TelegramType.PRERESET_CMD)
        {
        }
    }
}
