/*
 * ISensorInput plus a linear voltage tolerance flag, its tolerance value, and an absolute minimum
 * and maximum voltage range.
 */
using WendyBaseInterface.WendyProfile;

namespace DixonBaseInterface.Interfaces
{
    public interface ISensorInputLinVoltageTolerance : ISensorInput
    {
        bool UseLinVoltageTolerances { get; }
        double ValidVoltageLinTolerance { get; }
        double AbsoluteMinVoltageRange { get; }
        double AbsoluteMaxVoltageRange { get; }
    }
}
