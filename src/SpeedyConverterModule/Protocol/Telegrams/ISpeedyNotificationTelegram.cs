/*
 * Contract for a notification telegram carrying a numeric data type and a raw byte payload.
 */
namespace SpeedyConverterModule.Protocol.Telegrams
{
    public interface ISpeedyNotificationTelegram
    {
        uint Datatype { get; set; }
        byte[] Data { get; set; }
    }
}
