/*
 * Bundles every per-channel analysis contract into one type and adds a settable SelectedKeySource.
 */
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.Interfaces
{
    public interface IMeasurementChannelSpecificSubpart : IOrderAnalysis, IBandAnalysis, IPeakVueAnalysis, IGapVoltageSource, INominalSpeed, INotFirstOrderAnalysis, IBandByOrderAnalysis
    {
        KeySource SelectedKeySource { get; set; }
    }
}
