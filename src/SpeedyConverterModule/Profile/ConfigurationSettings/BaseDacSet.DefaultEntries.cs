namespace SpeedyConverterModule.Profile.ConfigurationSettings
{
	using System.Collections.Generic;
	using SpeedyBaseInterface.Linearization;

	public partial class BaseDacSet
	{
		/// <summary>
		/// The measured table is not in the source. It holds the one record of the default
		/// configuration a new profile starts from (SpeedyConfigProfileFactory.CreateNew: EZ 1080,
		/// variant A, 10 measuring range, 5 m, detune 1, 42CrMo4) with the neutral values of
		/// BaseDac(key): both DACs 1, CN0 and GN0 1, everything else 0.
		/// </summary>
		protected override IEnumerable<BaseDac> CreateEntries() =>
		[
			new() { Dac1 = 1, Dac2 = 1, UOutOffset = 0, AN1 = 0, AN0 = 0, BN1 = 0, BN0 = 0, CN1 = 0, CN0 = 1, DN1 = 0, DN0 = 0, EN1 = 0, EN0 = 0, FN1 = 0, FN0 = 0, GN1 = 0, GN0 = 1,
				SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [1, 2, 3, 4], MRange = 10, SystemCableLength = 5, Detune = 1, MaterialNameId = "lblMaterial42CrMo4", ValidType = 1 },
		];
	}
}
