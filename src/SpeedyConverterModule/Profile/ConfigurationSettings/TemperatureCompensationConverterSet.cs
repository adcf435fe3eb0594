/*
 * Exports, through MEF, a filtered list of temperature compensation converters under the
 * ITemperatureCompensationConverterSet contract, with its list behavior inherited from
 * FilteredList.
 */
using SpeedyBaseInterface.Configuration;
using System.ComponentModel.Composition;
using SpeedyBaseInterface.BaseData;

namespace SpeedyConverterModule.Profile.ConfigurationSettings
{
    [Export(typeof(ITemperatureCompensationConverterSet))]
    public partial class TemperatureCompensationConverterSet : FilteredList<TemperatureCompensationConverter>, ITemperatureCompensationConverterSet
    {
        /// <summary>
        /// MEF creates the export with this parameterless constructor, since no importing
        /// constructor is marked.
        /// </summary>
        public TemperatureCompensationConverterSet()
        {
        }
    }
}
