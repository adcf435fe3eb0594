/*
 * Contracts for entries matched against a configuration key, with FilterFlag choosing ignored
 * fields; IBaseDataEntry adds settable sensor, measuring range, cable length, detune and material
 * fields.
 */
using SpeedyBaseInterface.Linearization;
using System;

namespace SpeedyBaseInterface.BaseData
{
	public interface IDataValid
	{
		int ValidType { get; }

		ushort[] CfgVersions { get; }

		string Variant { get; }

		bool MatchesSelection(ISpeedyCfgDataKey speedyKey, FilterFlag filter = FilterFlag.CHECK_ALL);

		bool IsVersionCompatible(ISpeedyCfgDataKey speedyKey);
	}

	public interface IBaseDataEntry : IDataValid
	{
		Guid SensorGuid { get; set; }

		int MRange { get; set; }

		float SystemCableLength { get; set; }

		int Detune { get; set; }

		Guid MaterialGuid { get; set; }
	}
}
