using System;

namespace SpeedyBaseInterface.BaseData
{
	/// <summary>
	/// Flags combine; each set bit drops one field from the match, e.g. 1 | 8 ignores sensor id and
	/// measuring range.
	/// Sensor, MRange and ZeroPoint name the fields that are kept instead: a filter with any of them
	/// compares only the sensor (id, variant, config version), the measuring range and the detune
	/// they name (ToCheckWithout turns them into the flags above).
	/// </summary>
	[Flags]
	public enum FilterFlag
	{
		CHECK_ALL = 0,
		CHECK_WITHOUT_SENSOR_ID = 1,
		CHECK_WITHOUT_SENSOR_VARIANT = 2,
		CHECK_WITHOUT_CFG_VERSION = 4,
		CHECK_WITHOUT_MRANGE = 8,
		CHECK_WITHOUT_CABLE_LENGTH = 16,
		CHECK_WITHOUT_DETUNE = 32,
		CHECK_WITHOUT_MATERIAL_ID = 64,
		None = CHECK_ALL,
		Sensor = 128,
		MRange = 256,
		ZeroPoint = 512,
		SensorFilter = Sensor,
		SENSORSETTINGS = CHECK_WITHOUT_CABLE_LENGTH,
		ANYMRANGE = CHECK_WITHOUT_MRANGE,
		ANYCABLELENGTH = CHECK_WITHOUT_CABLE_LENGTH,
	}

	public static class FilterFlagExtensions
	{
		private const FilterFlag KEPT_FIELDS = FilterFlag.Sensor | FilterFlag.MRange | FilterFlag.ZeroPoint;

		/// <summary>
		/// A filter naming kept fields becomes the CHECK_WITHOUT flags of all other fields; any other
		/// filter is returned as it is.
		/// </summary>
		public static FilterFlag ToCheckWithout(this FilterFlag filter)
		{
			if ((filter & KEPT_FIELDS) == 0)
				return filter;

			FilterFlag result = (filter & ~KEPT_FIELDS) | FilterFlag.CHECK_WITHOUT_CABLE_LENGTH | FilterFlag.CHECK_WITHOUT_MATERIAL_ID;
			if (!filter.HasFlag(FilterFlag.Sensor))
				result |= FilterFlag.CHECK_WITHOUT_SENSOR_ID | FilterFlag.CHECK_WITHOUT_SENSOR_VARIANT | FilterFlag.CHECK_WITHOUT_CFG_VERSION;
			if (!filter.HasFlag(FilterFlag.MRange))
				result |= FilterFlag.CHECK_WITHOUT_MRANGE;
			if (!filter.HasFlag(FilterFlag.ZeroPoint))
				result |= FilterFlag.CHECK_WITHOUT_DETUNE;
			return result;
		}
	}
}
