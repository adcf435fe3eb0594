using System;

namespace SpeedyBaseInterface.BaseData
{
	/// <summary>
	/// Flags combine; each set bit drops one field from the match, e.g. 1 | 8 ignores sensor id and
	/// measuring range.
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
	}
}
