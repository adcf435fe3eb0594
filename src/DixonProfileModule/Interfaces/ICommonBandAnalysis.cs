/*
 * Shared by band analyses: a low-frequency flag plus a double measuring range.
 */
namespace DixonProfileModule.Interfaces
{
    public interface ICommonBandAnalysis : IAnalysisGap
    {
        bool IsLowFrequencyMeasurement { get; }
        double BandMeasuringRangeMin { get; }
        double BandMeasuringRangeMax { get; }
    }
}
