/*
 * Sensor input view model for the HW8 variant that only changes how magnetic pickup parameters are
 * derived. It uses the selected sensor's sensing current with fixed supply, threshold, frequency
 * and check settings.
 */
using PelraVia.GeneratedCode;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using System;

namespace CommonProfileModule.ProfileZalmevan2.SpeedHW8
{
    public class Zalmevan2HW8SensorInputViewModel : SensorInputViewModel
    {
        public Zalmevan2HW8SensorInputViewModel()
        {

        }

        public Zalmevan2HW8SensorInputViewModel(int channelNumber, ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null) : base(channelNumber, measureChannel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
        {
        }

        /// <summary>
        /// Expects SelectedSensor to be a MagneticPickupSensor, because the cast result is
        /// dereferenced without a check. As a side effect it marks the passed sensor as MAGNETIC.
        /// Supply is disabled, the unit is NO_UNIT, and the check method is OFF regardless of the
        /// sensor.
        /// </summary>
        protected override Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> GetMPUValues(PelraVia.GeneratedCode.Sensor s)
        {
            MagneticPickupSensor mpu = SelectedSensor as MagneticPickupSensor;
            s.Type = SensorType.MAGNETIC;
            return new Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod>(
                SensorSupplySelect.DISABLED,
                mpu.SensingCurrent, //mA
                0.025f, //mV
                8, //kHz
                0.005f,
                SensorUnits.NO_UNIT,
                CheckMethod.OFF);
        }
    }
}
