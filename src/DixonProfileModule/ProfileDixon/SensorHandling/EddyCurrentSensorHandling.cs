/*
 * Builds input settings for eddy current sensors: it checks both arguments, then derives the
 * volt-to-value factor from the sensor and its converter and fixes the valid ranges.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using System;

namespace DixonProfileModule.ProfileDixon.SensorHandling
{
    /// <summary>
    /// Eddy current probes report displacement in micrometers. The valid DC range is entirely
    /// negative, from -18 V to -2 V.
    /// </summary>
    public class EddyCurrentSensorHandling : AbstractSensorHandling<AbstractEddyCurrentSensor>
    {
        public override InputSettings getInputSettings(SensorComponent sensor, AbstractConverterComponent converterComponent)
        {
            if (sensor == null)
                throw new ArgumentNullException(nameof(sensor));
            if (converterComponent == null)
                throw new ArgumentNullException(nameof(converterComponent));
            // Callers pass the base SensorComponent type, so any other sensor type is rejected
            // here with an exception instead of getting wrong settings.
            if (!(sensor is AbstractEddyCurrentSensor))
                throw new ArgumentException("sensor is not AbstractEddyCurrentSensor", nameof(sensor));

            // The factor is the product of the two values; for example, Volt2Value 125 and
            // SensitivityFactor 0.8 give 100.
            return new InputSettings
            {
                Volt2SIFactor = sensor.Volt2Value * converterComponent.SensitivityFactor,
                ValidACRangeMin = -5, //um
                ValidACRangeMax = 5, //um
                ValidDCRangeMin = -18, // V
                ValidDCRangeMax = -2, //V
                UnitId = "unit_micrometer",
                SensorType = sensor.GetType()
            };
        }
    }
}
