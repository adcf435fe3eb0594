/*
 * Key naming a configuration data set by sensor, measuring range, output type, cable length,
 * material, detune, variant and config version, with comparison and cloning.
 */
using System;

namespace SpeedyBaseInterface.Linearization
{
	public interface ISpeedyCfgDataKey
	{
		bool KeyEquals(ISpeedyCfgDataKey other);

		ISpeedyCfgDataKey Clone();

		Guid SensorId { get; set; }

		int MRange { get; set; }

		int OutputType { get; set; }

		float SystemCableLength { get; set; }

		Guid Material { get; set; }

		int Detune { get; set; }

		string Variant { get; set; }

		UInt16 CfgVersion { get; set; }
	}
}
