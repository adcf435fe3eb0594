namespace CommonCalculationInterface
{
    /// <summary>
    /// A waveform that carries tach pulses (times in seconds).
    /// </summary>
    public interface IWaveformWithTach
    {
        int NumberOfTach { get; }

        void GetTachTimes(double[] buffer, int destinationIndex, int sourceIndex, int length);
    }
}
