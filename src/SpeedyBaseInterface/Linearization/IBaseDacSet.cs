using System.Collections.Generic;

namespace SpeedyBaseInterface.Linearization
{
    /// <summary>
    /// One table of BaseDac records, exported by the module that holds the data.
    /// </summary>
    public interface IBaseDacSet : IEnumerable<BaseDac>
    {
    }
}
