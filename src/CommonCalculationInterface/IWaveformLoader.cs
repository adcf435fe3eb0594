using System.IO;

namespace CommonCalculationInterface
{
    /// <summary>
    /// Loads a snapshot waveform file (implemented by CalculationModule.WaveformLoader).
    /// </summary>
    public interface IWaveformLoader
    {
        IWaveform LoadWaveform(Stream stream);

        IWaveform LoadWaveform(string filepath);
    }
}
