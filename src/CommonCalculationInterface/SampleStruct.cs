namespace CommonCalculationInterface
{
    /// <summary>
    /// Samples of a signal and their sampling rate.
    /// </summary>
    public struct SampleStruct
    {
        public double samplingRate;
        public double[] samples;

        public SampleStruct(double samplingRate, double[] samples)
        {
            this.samplingRate = samplingRate;
            this.samples = samples;
        }

        public int Count
        {
            get { return samples.Length; }
        }
    }
}
