using SpeedyBaseInterface.Configuration;
using System.Collections.Generic;

namespace SpeedyConverterModule.Profile.ConfigurationSettings
{
    public partial class TemperatureCompensationConverterSet
    {
        /// <summary>
        /// The measured table is not in the source. It holds the one record of the default
        /// configuration (EZ 1080, variant A, 10 measuring range, 5 m, detune 1) with the values of
        /// SpeedyCfgDatabaseImpl.GetDefaultTempCompConv: every coefficient 0, no compensation.
        /// </summary>
        protected override IEnumerable<TemperatureCompensationConverter> CreateEntries() =>
        [
            new() { A0m = 0f, A1m = 0f, A2m = 0f, A0n = 0f, A1n = 0f, A2n = 0f, Kfactor0 = 0f, Kfactor1 = 0f, Kfactor2 = 0f, Kfactor3 = 0f,
                SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [1, 2, 3, 4], MRange = 10, SystemCableLength = 5, Detune = 1, ValidType = 1 },
        ];
    }
}
