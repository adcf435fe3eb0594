/*
 * Set-config command that sends the AUTO_CONFIG_CMD telegram type; its payload and response
 * handling come from AbstractSetConfigCmd.
 */
using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    /// <summary>
    /// SpeedyConverter: SetAutoConfig  ==> equals "SetConfig"!
    /// 
    /// </summary>
    public class SetAutoConfigCmd : AbstractSetConfigCmd
    {
        public SetAutoConfigCmd()
            : base(TelegramType.AUTO_CONFIG_CMD)
        {
        }
    }
}
