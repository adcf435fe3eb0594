/*
 * Supplies the magnetic-pickup sensor settings for HW8 speed inputs. Everything else is inherited
 * unchanged from SensorInputViewModel, and the constructor only forwards its arguments.
 */
using PelraVia.GeneratedCode;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using System;

namespace DixonProfileModule.ProfileDixon.SpeedHW8
{

    public class HW8SensorInputViewModel : SensorInputViewModel
    {
        public HW8SensorInputViewModel(int channelNumber, ChannelEnum measureChannel, IBypassAffectsCokViewModel bypassAffectsCokViewModel, Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null) : base(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
        {
        }

        /// <summary>
        /// Assumes SelectedSensor is a MagneticPickupSensor. Besides returning a current supply
        /// with that sensor's SensingCurrent, three fixed floats, no unit and an inside-window
        /// check, it overwrites the Type of the passed Sensor.
        /// </summary>
        protected override Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> GetMPUValuesSensor(Sensor s)
        {
            var mpuSensor = SelectedSensor as MagneticPickupSensor;
            s.Type = SensorType.MAGNETIC_INT_SUPPLY;
            return new Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod>(SensorSupplySelect.CURRENT, mpuSensor.SensingCurrent, 0.025f, 8.000f, 0.005f, SensorUnits.NO_UNIT, CheckMethod.WINDOW_INSIDE);
        }
    }
}
