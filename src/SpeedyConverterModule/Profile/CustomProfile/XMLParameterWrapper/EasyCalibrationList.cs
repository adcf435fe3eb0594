/*
 * Wraps a list of EasyCalibration entries as one object. The empty constructor leaves the list
 * null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.CustomProfile.XMLParameterWrapper
{
    public class EasyCalibrationList
    {
        public List<EasyCalibration> EasyCalibrations { get; set; }

        public EasyCalibrationList()
        {
            
        }
    }
}
