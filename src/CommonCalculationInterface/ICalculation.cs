using System;

namespace CommonCalculationInterface
{
    /// <summary>
    /// Signal calculations on sampled data (implemented by CalculationModule.Calculation).
    /// </summary>
    public interface ICalculation
    {
        /// <summary>
        /// Amplitude spectrum of the samples.
        /// </summary>
        SpectrumStruct CalcFrequencySpectrum(SampleStruct time);

        /// <summary>
        /// Phase spectrum of the samples, in degrees.
        /// </summary>
        PhaseStruct CalcPhase(SampleStruct time);

        /// <summary>
        /// The same span of samples at another sample count.
        /// </summary>
        SampleStruct Resample(SampleStruct Input, int targetSampleCnt);

        /// <summary>
        /// Scale and SI prefix that fit the value.
        /// </summary>
        Tuple<double, string> GetFittingSIPrefix(double value);
    }
}
