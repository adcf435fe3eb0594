using SpeedyBaseInterface.Tolerances;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace SpeedyConverterModule.Profile.ToleranceDatabase
{
    [Export(typeof(IToleranceSets))]
    public partial class ToleranceSets
    {
        /// <summary>
        /// The measured tolerance table is not in the source. It holds the default configuration a
        /// new profile starts from (EZ 1000 with the Chameleon 8mm sensor EZ 1080, 2 mm range, 5 m
        /// cable without extension, detune 1, 42CrMo4), once for each calibration type the report
        /// knows. Its tolerances are 0: the verification wizard then opens its tolerance fields for
        /// the user to fill in (StartCaliVeriStep).
        /// </summary>
        protected override IEnumerable<ToleranceSet> CreateEntries() =>
        [
            new() { Converter = "EZ 1000", SensorType = "Chameleon 8mm", MRange = 2f, CableLength = 5f, CableExtLength = 0f, Detune = 1, IsForMaterial42CrMo4 = true,
                CalibrationType = (int)CalibrationTypes.Manual, Variant = "A", CfgVersions = [1, 2, 3, 4], ValidType = 1 },
            new() { Converter = "EZ 1000", SensorType = "Chameleon 8mm", MRange = 2f, CableLength = 5f, CableExtLength = 0f, Detune = 1, IsForMaterial42CrMo4 = true,
                CalibrationType = (int)CalibrationTypes.Automatic, Variant = "A", CfgVersions = [1, 2, 3, 4], ValidType = 1 },
            new() { Converter = "EZ 1000", SensorType = "Chameleon 8mm", MRange = 2f, CableLength = 5f, CableExtLength = 0f, Detune = 1, IsForMaterial42CrMo4 = true,
                CalibrationType = (int)CalibrationTypes.Multipoint, Variant = "A", CfgVersions = [1, 2, 3, 4], ValidType = 1 },
        ];
    }
}
