using System.Collections.Generic;

namespace SpeedyBaseInterface.Linearization
{
    /// <summary>
    /// One table of LinearizationInputEntry records, exported by the module that holds the data.
    /// </summary>
    public interface ILinearizationInputSet : IEnumerable<LinearizationInputEntry>
    {
    }
}
