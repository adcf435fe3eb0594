using System.Collections.Generic;

namespace SpeedyBaseInterface.Configuration
{
    /// <summary>
    /// One table of TemperatureCompensationConverter records, exported by the module that holds the data.
    /// </summary>
    public interface ITemperatureCompensationConverterSet : IEnumerable<TemperatureCompensationConverter>
    {
    }
}
