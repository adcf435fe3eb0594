using SpeedyBaseInterface.Linearization;
using System.Collections.Generic;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
    public partial class LinearizationOutputSet
    {
        /// <summary>
        /// The measured table is not in the source. It holds the one record of the default
        /// configuration (EZ 1080, variant A, 10 measuring range, 5 m, detune 1), the outputs of
        /// LinearizationInputSet's two points: the ends of the 2000..18000 span.
        /// </summary>
        protected override IEnumerable<LinearizationOutputEntry> CreateEntries() =>
        [
            new() { LinearizationOut = [2000, 18000], SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [1, 2, 3, 4], MRange = 10, SystemCableLength = 5, Detune = 1, ValidType = 1 },
        ];
    }
}
