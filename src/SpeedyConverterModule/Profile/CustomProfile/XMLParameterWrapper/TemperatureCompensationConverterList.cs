/*
 * Wraps a list of TemperatureCompensationConverter entries as one object. The empty constructor
 * leaves the list unset, that is null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using SpeedyBaseInterface.Configuration;

namespace SpeedyConverterModule.Profile.CustomProfile.XMLParameterWrapper
{
    public  class TemperatureCompensationConverterList
    {
        public List<TemperatureCompensationConverter> TemperatureCompensationConverters { get; set; }

        public TemperatureCompensationConverterList()
        {
            
        }
    }
}
