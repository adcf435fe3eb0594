using System.Collections.Generic;

namespace SpeedyBaseInterface.Linearization
{
    /// <summary>
    /// One table of SensorGap records, exported by the module that holds the data.
    /// </summary>
    public interface ISensorGapSet : IEnumerable<SensorGap>
    {
    }
}
