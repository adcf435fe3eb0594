/*
 * Holds the raw payload bytes and the data-type code shared by notification telegrams. Each
 * subclass decodes Data into its own value type T through GetDataValue.
 */
namespace SpeedyConverterModule.Protocol.Telegrams
{
	public abstract class AbstractNotificationTelegram<T> : ISpeedyNotificationTelegram
	{
		/// <summary>
		/// With this constructor, Datatype stays 0 unless it is set later.
		/// </summary>
		public AbstractNotificationTelegram()
		{ }

		public AbstractNotificationTelegram(uint dataType)
		{
			Datatype = dataType;
		}

		private byte[] _data;
		public byte[] Data
		{
			get => _data;
			set => _data = value;
		}

		private uint _dataType;
		public uint Datatype
		{
			get => _dataType;
			set => _dataType = value;
		}

		public abstract T GetDataValue();
	}
}
