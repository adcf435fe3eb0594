using System.Collections.Generic;

namespace SpeedyBaseInterface.Linearization
{
    /// <summary>
    /// One table of InterpolationPoints records, exported by the module that holds the data.
    /// </summary>
    public interface IInterpolationPointsSet : IEnumerable<InterpolationPoints>
    {
    }
}
