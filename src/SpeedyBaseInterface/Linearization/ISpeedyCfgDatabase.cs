/*
 * Declares lookups into a sensor configuration store, each keyed by an ISpeedyCfgDataKey. Every
 * member takes only that key and returns the matching record: DAC base, linearization entries,
 * gap, easy-calibration data, temperature compensation parts, or linearization input/output. No
 * member accepts data to store.
 */
using SpeedyBaseInterface.Configuration;

namespace SpeedyBaseInterface.Linearization
{
    public interface ISpeedyCfgDatabase
    {
        BaseDac GetBaseDac(ISpeedyCfgDataKey key);
        System.Collections.Generic.IEnumerable<LinearizationDataEntry> GetLinearizationData(
            ISpeedyCfgDataKey key
        );
        SensorGap GetSensorGap(ISpeedyCfgDataKey key);
        /// <summary>
        /// Unlike the other lookups with the same key, this returns a yes/no answer rather than a
        /// record.
        /// </summary>
        bool IsSensorWithTemperaturCompensation(ISpeedyCfgDataKey key);
        EasyCalibration GetEasyCalibrationData(ISpeedyCfgDataKey key);
        TemperatureCompensationSensor GetTemperaturCompensationSensor(
            ISpeedyCfgDataKey key
        );
        TemperatureCompensationConverter GetTemperaturCompensationConverter(
            ISpeedyCfgDataKey key
        );
        LinearizationOutputEntry GetLinearizationOutput(ISpeedyCfgDataKey key);
        LinearizationInputEntry GetLinearizationInput(ISpeedyCfgDataKey key);
    }
}
