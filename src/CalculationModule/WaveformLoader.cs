/*
 * Creates Waveform readers from a stream or a file path. It returns null when the stream is null
 * or when reading the header or scanning the samples throws.
 */
using System.ComponentModel.Composition;

namespace CalculationModule
{
    [Export(typeof(CommonCalculationInterface.IWaveformLoader))]
    public class WaveformLoader : CommonCalculationInterface.IWaveformLoader
    {
        public CommonCalculationInterface.IWaveform LoadWaveform(System.IO.Stream stream)
        {
            try
            {
                if (stream != null)
                {
                    // Waveform reads four bytes at a time, so the stream is wrapped in a buffer.
                    return new Waveform(new System.IO.BufferedStream(stream) );
                }
            }
            catch { }


            return null;
        }

        public CommonCalculationInterface.IWaveform LoadWaveform(string filepath)
        {
            // The file is opened before the guarded call, so an error opening it propagates
            // instead of becoming null.
            return LoadWaveform(new System.IO.FileStream(filepath, System.IO.FileMode.Open, System.IO.FileAccess.Read));
        }
    }
}
