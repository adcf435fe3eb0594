/*
 * Command for the SET_DEFAULT_CFG_CMD telegram; all request and response handling is inherited
 * from AbstractCommand.
 */
using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    public class ResetToFactoryDefaultCmd : AbstractCommand
    {
        public ResetToFactoryDefaultCmd()
            : base(TelegramType.SET_DEFAULT_CFG_CMD)
        {
        }
    }
}
