/*
 * Wraps a list of SensorGap entries as one object. The empty constructor leaves the list null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.CustomProfile.XMLParameterWrapper
{
    public class SensorGapList
    {
        public List<SensorGap> SensorGaps { get; set; }
        public SensorGapList()
        {
            
        }
    }
}
