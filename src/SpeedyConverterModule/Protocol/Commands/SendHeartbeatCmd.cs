using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    /// <summary>
    /// SpeedyConverter: Signal life
    /// Request telegram payload:
    ///     Offset  Length  Data type  Value
    ///     0       2       USHORT_LE  120 + 50.    1       6       *          Data as in 2.25
    /// Response telegram payload:
    ///     Offset  Length  Data type  Value
    ///     0       2       USHORT_LE  121 + 50. = 0x14FFF. Error << they should use error masks! (2^x) Sub-sensor INSIDE RTMS // HF reflected signal (harmonic frequency)
    ///     1       6       *          Data as in 2.25
    /// </summary>
    public class SendHeartbeatCmd : AbstractCommand
    {
        public SendHeartbeatCmd()
            : base(TelegramType.HEART_BT_CMD)
        {
        }
    }
}
