/*
 * A status-data notification whose payload bytes are decoded on demand into a BSON document, using
 * the converter's alignment.
 */
using BsonParser;

namespace SpeedyConverterModule.Protocol.Telegrams
{
	public class NotificationStatusDataTelegram : AbstractNotificationTelegram<BsonDocument>
	{
		public NotificationStatusDataTelegram() : base((uint)NotificationDataTypes.STATUSDATA)
		{ }

		public override BsonDocument GetDataValue()
		{
			BsonDocument document = new BsonDocument();
			document.Read(this.Data, SpeedyComControl.SPEEDY_ALIGNMENT);

			return document;
		}
	}
}
