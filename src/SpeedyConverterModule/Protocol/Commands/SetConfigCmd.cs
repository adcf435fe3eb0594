using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    /// <summary>
    /// SpeedyConverter: Set configuration
    /// Request telegram payload: CONFIG_DATA_154,  see: table 2.28 << this is all about a CONFIG_DATA_154 struct
    /// Response telegram payload: none
    /// </summary>
    public class SetConfigCmd : AbstractSetConfigCmd
    {
        public SetConfigCmd()
            : base(TelegramType.SET_CONFIG_CMD)
        {
        }
    }
}
