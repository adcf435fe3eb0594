namespace SpeedyConverterModule.Protocol.Telegrams
{
	/// <summary>
	/// Time data: the payload holds the samples, 2 bytes each, as the device sends them.
	/// </summary>
	public class NotificationTimeDataTelegram : AbstractNotificationTelegram<byte[]>
	{
		public NotificationTimeDataTelegram() : base((uint)NotificationDataTypes.TIMEDATA)
		{ }

		public override byte[] GetDataValue()
		{
			return this.Data;
		}
	}
}
