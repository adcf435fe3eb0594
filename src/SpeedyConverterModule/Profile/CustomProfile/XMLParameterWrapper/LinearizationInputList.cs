/*
 * Wraps a list of LinearizationInputEntry items as one object. The list stays null until it is
 * assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.CustomProfile.XMLParameterWrapper
{
    public class LinearizationInputList
    {
        public List<LinearizationInputEntry> LinearizationInputs { get; set; }

        public LinearizationInputList()
        {
            
        }
    }
}
