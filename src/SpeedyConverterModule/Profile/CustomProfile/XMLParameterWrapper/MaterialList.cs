/*
 * Wraps a list of MaterialXMLWrapper entries as one object. The list stays null until it is
 * assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.CustomProfile.XMLParameterWrapper
{
    public class MaterialList
    {
        public List<MaterialXMLWrapper> Materials { get; set; }

        public MaterialList()
        {
            
        }
    }
}
