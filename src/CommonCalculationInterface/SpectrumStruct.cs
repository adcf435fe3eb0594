namespace CommonCalculationInterface
{
    /// <summary>
    /// Amplitude per frequency bin; bin i lies at i * frequencyStep.
    /// </summary>
    public struct SpectrumStruct
    {
        public double frequencyStep;
        public double[] samples;
    }
}
