using System.Collections.Generic;

namespace SpeedyBaseInterface.Tolerances
{
    /// <summary>
    /// One table of ToleranceSet records, exported by the module that holds the data.
    /// </summary>
    public interface IToleranceSets : IEnumerable<ToleranceSet>
    {
    }
}
