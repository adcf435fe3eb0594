/*
 * Wraps a list of LinearizationOutputEntry items as one object. The list stays null until it is
 * assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.CustomProfile.XMLParameterWrapper
{
    public class LinearizationOutputList
    {
        public List<LinearizationOutputEntry> LinearizationOutputs { get; set; }

        public LinearizationOutputList()
        {
            
        }
    }
}
