using CommonDeviceInterface.Profile;

namespace DixonProfileModule.Interfaces
{
    /// <summary>
    /// Adds peak-to-peak evaluation. Channel defaults to Common when not given.
    /// </summary>
    public interface ISubOverSpeedMRangeMeasurement : ISubOverSpeedMeasurement
    {
        double GetValuePeakPeak(bool integrate, double integrationUnitFactor, ChannelEnum channel = ChannelEnum.Common);

        float AcqUpperCutOffFrequencyAC { get; }
    }
}
