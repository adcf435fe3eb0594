/*
 * Read-only view of one configuration data set: DAC settings, linearization entries, sensor gap,
 * converter and sensor temperature compensation, and easy-calibration data.
 */
using SpeedyBaseInterface.Configuration;
using System.Collections.Generic;

namespace SpeedyBaseInterface.Linearization
{
	public interface ISpeedyCfgData
	{
		AbstractDac Dac { get; }

		IEnumerable<LinearizationDataEntry> Linearization { get; }

		SensorGap Gap { get; }

		TemperatureCompensationConverter TempCompConv { get; }

		TemperatureCompensationSensor TempCompSens { get; }

		EasyCalibration EasyCalibrationData { get; }
	}
}
