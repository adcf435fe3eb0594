using System.Collections.Generic;

namespace SpeedyBaseInterface.Configuration
{
    /// <summary>
    /// One table of TemperatureCompensationSensor records, exported by the module that holds the data.
    /// </summary>
    public interface ITemperatureCompensationSensorSet : IEnumerable<TemperatureCompensationSensor>
    {
    }
}
