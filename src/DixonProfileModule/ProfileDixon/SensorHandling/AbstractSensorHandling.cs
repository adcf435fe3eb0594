/*
 * Base for handling one sensor type, which turns a sensor and its converter into input settings,
 * together with the settings record it returns. Subclasses implement the conversion, and
 * FitsToSensor decides by type whether a handler applies.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using System;

namespace DixonProfileModule.ProfileDixon.SensorHandling
{
    public abstract class AbstractSensorHandling<TSensor> where TSensor : SensorComponent
    {
        /// <summary>
        /// Implementations fill the volt-to-SI factor, the valid AC, DC and AC+DC ranges, the unit
        /// id and the sensor type for one sensor with its converter.
        /// </summary>
        public abstract InputSettings getInputSettings(SensorComponent sensor, AbstractConverterComponent converterComponent);

        public virtual bool FitsToSensor(SensorComponent sensor)
        {
            // True only for a non-null sensor of type TSensor or a type derived from it.
            return sensor != null && sensor is TSensor;
        }
    }

    public class InputSettings
    {
        public double Volt2SIFactor { get; set; }
        public double ValidACRangeMin { get; set; }
        public double ValidACRangeMax { get; set; }
        public double ValidDCRangeMin { get; set; }
        public double ValidDCRangeMax { get; set; }
        public double ValidACDCRangeMin { get; set; }
        public double ValidACDCRangeMax { get; set; }
        public string UnitId { get; set; }

        public Type SensorType { get; set; }
    }
}
