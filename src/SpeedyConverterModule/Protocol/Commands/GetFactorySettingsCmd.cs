/*
 * Command for the GET_FCONFIG_CMD telegram; all request and response handling is inherited from
 * AbstractCommand.
 */
using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    public class GetFactorySettingsCmd : AbstractCommand
    {
        public GetFactorySettingsCmd()
            : base(TelegramType.GET_FCONFIG_CMD)
        {
        }
    }
}
