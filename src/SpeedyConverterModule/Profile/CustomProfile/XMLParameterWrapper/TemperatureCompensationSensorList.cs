/*
 * Wraps a list of TemperatureCompensationSensor entries as one object. The empty constructor
 * leaves the list null until it is assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using SpeedyBaseInterface.Configuration;

namespace SpeedyConverterModule.Profile.CustomProfile.XMLParameterWrapper
{
    public class TemperatureCompensationSensorList
    {
        public List<TemperatureCompensationSensor> TemperatureCompensationSensors { get; set; }

        public TemperatureCompensationSensorList()
        {
            
        }
    }
}
