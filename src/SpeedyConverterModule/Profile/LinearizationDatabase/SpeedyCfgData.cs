using System;
using System.Collections.Generic;

using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
    /// <summary>
    /// Configuration data for a Speedy based converter
    /// </summary>
    public class SpeedyCfgData : ISpeedyCfgData
    {
        /// <summary>
        /// Maximum number of linearization entries, 0..20
        /// </summary>
        public const Int32 MAX_LIN_ENTRES = 21;

        /// <summary>
        /// DAC configuration data
        /// </summary>
        public AbstractDac Dac { get; set; } = null;

        /// <summary>
        /// DAC linearization data
        /// </summary>
        public IEnumerable<LinearizationDataEntry> Linearization { get; set; }

        /// <summary>
        /// Configuration of the sensor mounting gap (gap to sensor tip relation)
        /// </summary>
        public SensorGap Gap { get; set; }

        /// <summary>
        /// Temperature compensation for the converter
        /// </summary>
        public TemperatureCompensationConverter TempCompConv { get; set; }

        /// <summary>
        /// Temperature compensation for the sensor tip
        /// </summary>
        public TemperatureCompensationSensor TempCompSens { get; set; }

        /// <summary>
        /// Easy Calibration (linearization) data, if used
        /// </summary>
        public EasyCalibration EasyCalibrationData { get; set; }
    }
}
