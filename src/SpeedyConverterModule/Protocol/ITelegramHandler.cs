/*
 * Contract for a telegram handler that is given the communication channel it uses.
 */
using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol
{
    public interface ITelegramHandler
    {
        IComControl ComControl { get; set; }
    }
}
