/*
 * Turns raw protocol frames from a communication control into typed notification telegrams and
 * raises them as one event. Setting ComControl moves the frame subscription from the old control
 * to the new one, so only the current control feeds _comControl_OnTelegramReceived. That handler
 * keeps only frames with the notification protocol id and reads the first four payload bytes as an
 * unsigned data-type code. It wraps the remaining bytes in the telegram class for that code and
 * passes it to subscribers. Codes that match none of the four checks are dropped without a log
 * entry.
 */
using log4net;
using System;
using System.Linq;
using System.Reflection;
using SpeedyConverterModule.Protocol.Telegrams;
using BsonParser;

namespace SpeedyConverterModule.Protocol
{
	public class NotificationHandler : ITelegramHandler
	{
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private IComControl _comControl;

		public event EventHandler<ISpeedyNotificationTelegram> OnNotificationReceived;

		private void _comControl_OnTelegramReceived(object sender, ProtocolFrameTelegram e)
		{
			if (e != null)
			{
				if (Log.IsDebugEnabled)
					Log.DebugFormat("received telegram with ProtocolId: {0}, protocolData.Length: {1}", e.ProtocolID, e.ProtocolData == null ? "NULL" : e.ProtocolData.Length.ToString());

				if (e.ProtocolID == (int)ProtocolIDs.Notification)
				{
					// The payload must hold at least four bytes, because BitConverter throws on a
					// null or shorter array. The bytes are read in the machine's byte order.
					var dataType = (BitConverter.ToUInt32(e.ProtocolData, 0));
					if (Log.IsDebugEnabled)
						Log.DebugFormat("DataType: 0x{0:X4}", dataType);

					if (dataType == (uint)NotificationDataTypes.STATUSDATA)
					{
						var telegram = new NotificationStatusDataTelegram();
						// Skip(4) drops the type code so that Data holds only the payload. For
						// example, a 10-byte frame gives a 6-byte Data.
						telegram.Data = e.ProtocolData.Skip(4).ToArray();

						RaiseOnNotificationReceived(telegram);
					}

					if (dataType == (uint)NotificationDataTypes.TIMEDATA)
					{
						var telegram = new NotificationTimeDataTelegram();
						telegram.Data = e.ProtocolData.Skip(4).ToArray();

						RaiseOnNotificationReceived(telegram);
					}

					if (dataType == (uint)NotificationDataTypes.RESET)
					{
						var telegram = new NotificationResetTelegram();
						telegram.Data = e.ProtocolData.Skip(4).ToArray();

						RaiseOnNotificationReceived(telegram);
					}

					if (dataType == (uint)NotificationDataTypes.CALIBRATIONSTATE)
					{
						var telegram = new NotificationCalibrationStateTelegram();
						telegram.Data = e.ProtocolData.Skip(4).ToArray();

						RaiseOnNotificationReceived(telegram);
					}
				}
			}
		}

		private void RaiseOnNotificationReceived(ISpeedyNotificationTelegram telegram)
		{
			// Copying the delegate before the null check means that a subscriber removing itself
			// between the check and the call cannot cause a null invocation.
			var tempEventHandlerReference = OnNotificationReceived;

			if (tempEventHandlerReference != null)
			{
				tempEventHandlerReference(this, telegram);
			}
		}

		public IComControl ComControl
		{
			get
			{
				return _comControl;
			}
			set
			{
				// Unsubscribing from the previous control first keeps frames from two controls
				// from reaching this handler. It also stops the old control from holding this
				// handler.
				if (_comControl != null)
				{
					_comControl.OnTelegramReceived -= _comControl_OnTelegramReceived;
				}

				_comControl = value;

				if (_comControl != null)
				{
					_comControl.OnTelegramReceived += _comControl_OnTelegramReceived;
				}
			}
		}
	}
}
