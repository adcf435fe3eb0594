/*
 * A reset notification that carries no decoded value; GetDataValue always returns 0.
 */
namespace SpeedyConverterModule.Protocol.Telegrams
{
	public class NotificationResetTelegram : AbstractNotificationTelegram<byte>
	{
		public override byte GetDataValue()
		{
			return 0;
		}
	}
}
