using System.Collections.Generic;

namespace SpeedyBaseInterface.Linearization
{
    /// <summary>
    /// One table of LinearizationOutputEntry records, exported by the module that holds the data.
    /// </summary>
    public interface ILinearizationOutputSet : IEnumerable<LinearizationOutputEntry>
    {
    }
}
