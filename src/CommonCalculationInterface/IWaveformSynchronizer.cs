namespace CommonCalculationInterface
{
    /// <summary>
    /// Lines up waveforms on their sync marks (implemented by CalculationModule.WaveformSynchronizer).
    /// </summary>
    public interface IWaveformSynchronizer
    {
        void Synchronize(IWaveformWithSync master, params IWaveformWithSync[] waveforms);
    }
}
