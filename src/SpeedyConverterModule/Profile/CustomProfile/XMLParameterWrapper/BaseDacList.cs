/*
 * Wraps a list of BaseDac entries as one object. The list stays null until it is assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.CustomProfile.XMLParameterWrapper
{
    public class BaseDacList
    {
        
        public List<BaseDac> BaseDacs { get; set; }
        public BaseDacList()
        {
            
        }
    }
}
