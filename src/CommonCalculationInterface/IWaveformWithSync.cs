namespace CommonCalculationInterface
{
    /// <summary>
    /// A waveform that carries sync marks (times in seconds).
    /// </summary>
    public interface IWaveformWithSync
    {
        int NumberOfSync { get; }

        void GetSycnTimes(double[] buffer, int destinationIndex, int sourceIndex, int length);
    }
}
