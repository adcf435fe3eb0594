/*
 * Tolerance-set collection that takes its list behaviour from FilteredList<ToleranceSet> and
 * exposes it through IToleranceSets.
 */
using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Tolerances;

namespace SpeedyConverterModule.Profile.ToleranceDatabase
{
    public partial class ToleranceSets : FilteredList<ToleranceSet>, IToleranceSets
    {
        public ToleranceSets()
        {
        }
	}
}
