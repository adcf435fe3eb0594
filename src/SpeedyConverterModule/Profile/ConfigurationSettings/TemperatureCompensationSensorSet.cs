using SpeedyBaseInterface.Configuration;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SpeedyBaseInterface.BaseData;

namespace SpeedyConverterModule.Profile.ConfigurationSettings
{
    [Export(typeof(ITemperatureCompensationSensorSet))]
    public class TemperatureCompensationSensorSet : FilteredList<TemperatureCompensationSensor>, ITemperatureCompensationSensorSet
    {
        /// <summary>
        /// The measured table is not in the source. It holds the one record of the default
        /// configuration a new profile starts from (EZ 1080, variant A, 10 measuring range, 5 m,
        /// detune 1, 42CrMo4): a sensor without temperature compensation, every coefficient 0.
        /// </summary>
        protected override IEnumerable<TemperatureCompensationSensor> CreateEntries() =>
        [
            new() { A0m = 0f, A1m = 0f, A2m = 0f, A3m = 0f, A4m = 0f, A0n = 0f, A1n = 0f, A2n = 0f, A3n = 0f, A4n = 0f,
                A0g = 0f, A1g = 0f, A2g = 0f, A3g = 0f, A0o = 0f, A1o = 0f, A2o = 0f, A3o = 0f, A0s = 0f, A1s = 0f, A2s = 0f, A3s = 0f, NeedsTempComp = 0,
                SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [1, 2, 3, 4], MRange = 10, SystemCableLength = 5, Detune = 1, MaterialNameId = "lblMaterial42CrMo4", ValidType = 1 },
        ];
    }
}
