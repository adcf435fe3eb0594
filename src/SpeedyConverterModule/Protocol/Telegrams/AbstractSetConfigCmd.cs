using BsonParser;

namespace SpeedyConverterModule.Protocol.Telegrams
{
    /// <summary>
    /// Sends a configuration: the payload is the configuration's BSON document.
    /// </summary>
    public abstract class AbstractSetConfigCmd : AbstractCommand
    {
        public AbstractSetConfigCmd(TelegramType telegramId)
            : base(telegramId)
        {
        }

        public BsonDocument Config
        {
            set { RequestData = value.GetBytes(SpeedyComControl.SPEEDY_ALIGNMENT); }
        }
    }
}
