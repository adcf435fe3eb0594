namespace CommonCalculationInterface
{
    /// <summary>
    /// Phase in degrees per frequency bin; bin i lies at i * frequencyStep.
    /// </summary>
    public struct PhaseStruct
    {
        public double frequencyStep;
        public double[] samples;
    }
}
