using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using System;

namespace ElroNor.Profile.SpeedHW8
{
    /// <summary>
    /// Sensor Input ViewModel, specializes sensor selection according to sensor type
    /// </summary>
    public class Dixon6HW8SensorInputViewModel : Dixon6SensorInputViewModel
    {
        /// <summary>
        /// This hardware gives no glitch suppression, so the option is turned off for every sensor
        /// input.
        /// </summary>
        public Dixon6HW8SensorInputViewModel(int channelNumber, ChannelEnum measureChannel, IBypassAffectsCokViewModel bypassAffectsCokVm,
        Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        :
            base(channelNumber, measureChannel, bypassAffectsCokVm, sensorFilter,  checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
        {
            GlitchSuppressionAvailable = false;
        }

        #region Sensor Type Handling
        protected override Tuple<PelraVia.GeneratedCode.SensorSupplySelect, float, float, float, float, PelraVia.GeneratedCode.SensorUnits, PelraVia.GeneratedCode.CheckMethod> GetMPUValuesSensorACFilter(SensorACFilter ds)
        {
            PelraVia.GeneratedCode.SensorSupplySelect sensorSupplySelect;
            float sensorSupplyCurrent, lowerLimit, upperLimit, hysteresis;
            SensorUnits units;
            CheckMethod checkMethod;

            // The selected sensor is assumed to be a MagneticPickupSensor; any other type gives
            // null, and reading SensingCurrent then throws.
            var magneticPickupSensor = SelectedSensor as MagneticPickupSensor;

            // The sensor type is set here instead of being chosen by the user, because this
            // hardware does not offer that filter selection.
            ds.Type = SensorType.MAGNETIC_INT_SUPPLY; //Revert: calculated here anew, because filter HW7 cannot be userselectable (visibility by originalSpeedSensor.GetSensorFilter() must support this type)

            // The limits are fixed for this sensor type: an amplitude check from 25 mV to 8 V with
            // 5 mV hysteresis, supplied with the sensing current.
            sensorSupplySelect = SensorSupplySelect.CURRENT;
            sensorSupplyCurrent = magneticPickupSensor.SensingCurrent;
            lowerLimit = 25e-3f;
            upperLimit = 8f;
            hysteresis = 5e-3f;
            units = SensorUnits.NO_UNIT;
            checkMethod = CheckMethod.WINDOW_INSIDE;

            return Tuple.Create(sensorSupplySelect, sensorSupplyCurrent, lowerLimit, upperLimit, hysteresis, units, checkMethod);
        }


        #endregion
    }
}
