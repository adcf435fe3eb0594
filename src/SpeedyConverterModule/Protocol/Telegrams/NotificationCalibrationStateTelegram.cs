/*
 * A calibration-state notification whose payload is decoded as a BSON document, using the
 * converter's alignment.
 */
using BsonParser;

namespace SpeedyConverterModule.Protocol.Telegrams
{
	public class NotificationCalibrationStateTelegram : AbstractNotificationTelegram<BsonDocument>
	{
		public NotificationCalibrationStateTelegram() : base((uint)NotificationDataTypes.CALIBRATIONSTATE)
		{ }

		public override BsonDocument GetDataValue()
		{
			BsonDocument document = new BsonDocument();
			// Each call parses Data into a new document, so callers get a separate copy every
			// time.
			document.Read(this.Data, SpeedyComControl.SPEEDY_ALIGNMENT);

			return document;
		}
	}
}
