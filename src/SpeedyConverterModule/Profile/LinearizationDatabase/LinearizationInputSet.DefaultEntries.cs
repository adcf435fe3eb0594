namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using SpeedyBaseInterface.Linearization;

	[Export(typeof(ILinearizationInputSet))]
	public partial class LinearizationInputSet
	{
		/// <summary>
		/// The measured table is not in the source. It holds the one record of the default
		/// configuration (EZ 1080, variant A, 10 measuring range, 5 m, detune 1): a straight line
		/// through the ends of the 2000..18000 span that AbstractSpeedyConfig.CalculateAPI scales.
		/// </summary>
		protected override IEnumerable<LinearizationInputEntry> CreateEntries() =>
		[
			new() { LinearizationIn = [2000, 18000], SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [1, 2, 3, 4], MRange = 10, SystemCableLength = 5, Detune = 1, ValidType = 1 },
		];
	}
}
