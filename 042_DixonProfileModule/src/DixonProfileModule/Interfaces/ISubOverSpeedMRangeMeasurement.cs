using CommonDeviceInterface.Profile;

namespace DixonProfileModule.Interfaces
{
    /// <summary>
    /// Adds peak-to-peak evaluation. Channel defaults to ZERO when not given.
    /// </summary>
    public interface ISubOverSpeedMRangeMeasurement : ISubOverSpeedMeasurement
    {
        double GetValuePeakPeak(bool integrate, double integrationUnitFactor, ChannelEnum channel = ChannelEnum.ZERO);

        float AcqUpperCutOffFrequencyAC { get; }
    }
}
