/*
 * Command for the SET_FCONFIG_CMD telegram; all request and response handling is inherited from
 * AbstractCommand.
 */
using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    public class SetFactorySettingsCmd : AbstractCommand
    {
        public SetFactorySettingsCmd()
            : base(TelegramType.SET_FCONFIG_CMD)
        {
        }
    }
}
