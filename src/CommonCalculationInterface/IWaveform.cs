using System;
using System.Collections.Generic;
using System.Windows;

namespace CommonCalculationInterface
{
    /// <summary>
    /// A sampled waveform, e.g. a snapshot loaded by IWaveformLoader or a chart's WaveformArray.
    /// </summary>
    public interface IWaveform
    {
        double SampleFrequency { get; set; }

        DateTime Time { get; set; }

        /// <summary>
        /// Shift of the waveform in seconds (set by IWaveformSynchronizer).
        /// </summary>
        double TimeOffset { get; set; }

        int NumberOfSample { get; }

        void GetSamples(double[] buffer, int destinationIndex, int sourceIndex, int length);

        /// <summary>
        /// Points to draw the range [begin, end] (seconds) with count buckets.
        /// </summary>
        List<Point> GetReducedPointset(int count, double begin, double end);
    }
}
