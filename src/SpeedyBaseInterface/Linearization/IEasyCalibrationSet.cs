using System.Collections.Generic;

namespace SpeedyBaseInterface.Linearization
{
    /// <summary>
    /// One table of EasyCalibration records, exported by the module that holds the data.
    /// </summary>
    public interface IEasyCalibrationSet : IEnumerable<EasyCalibration>
    {
    }
}
