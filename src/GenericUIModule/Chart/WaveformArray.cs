/*
 * Holds a sampled waveform in a double array and thins it for drawing. Sample i lies at i /
 * SampleFrequency + TimeOffset, while Begin and End describe the array alone, running from zero to
 * Length / SampleFrequency. GetReducedPointset splits a time window into count buckets and emits
 * at most four points per bucket (entry, min, max, exit), so peaks survive with far fewer points.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommonCalculationInterface;
using System.Windows;

namespace GenericUIModule.Chart;

public class WaveformArray : IWaveform
{
    private double[] _values;
    private double _sampleFrequency;
    private DateTime _time;
    private double _timeOffset;

    #region Properties

    public double SampleFrequency
    {
        get { return _sampleFrequency; }
        set { _sampleFrequency = value; }
    }

    public double[] Values
    {
        get { return _values; }
        set { _values = value; }
    }

    public DateTime Time
    {
        get { return _time; }
        set { _time = value; }
    }

    public double TimeOffset
    {
        get { return _timeOffset; }
        set { _timeOffset = value; }
    }

    #endregion

    #region Interface IWaveform

    public double Begin => 0;

    public double End
    {
        // With 1000 samples at 500 Hz, End is 2; without values it is 0.
        get { return ((Values == null) ? 0 : _values.Length / SampleFrequency); }
    }

    public int NumberOfSample => Values.Length;

    public void GetSamples(double[] buffer, int destinationIndex, int sourceIndex, int length)
    {
        Array.Copy(Values, sourceIndex, buffer, destinationIndex, length);
    }

    #endregion

    #region Calulation to reduce amount of points


    public List<Point> GetReducedPointset(int count, double begin, double end)
    {
        // The window is widened outward to whole samples: begin 0.0101 at 100 Hz with no offset
        // gives index 1.
        int beginpos = (int)Math.Floor((begin - TimeOffset) * SampleFrequency);
        int length = (int)Math.Ceiling((end - TimeOffset) * SampleFrequency) - beginpos;

        if (Values == null)
        {
            return new List<Point>();
        }

        // Bucket bounds are rounded from a possibly fractional step, so neighbouring buckets meet
        // without gaps; a count of zero yields an empty list.
        double step = (double)length / (double)count;
        ReducedPoint[] reducedPoints = new ReducedPoint[count];

        Parallel.For(0, count, (pos) =>
        {
            int beg = (int)Math.Round(pos * step) + beginpos;
            int end = (int)Math.Round((pos + 1) * step) + beginpos;

            // Buckets reaching outside the stored samples get a NaN time and are dropped when the
            // list is built.
            if (beg < 0 || beg >= _values.Length || end < 0 || end > _values.Length)
            {
                reducedPoints[pos].time = Double.NaN;
            }
            else
            {
                double y = _values[beg];
                reducedPoints[pos].Entry = y;
                // Every point of a bucket shares the time of its first sample.
                reducedPoints[pos].time = ((double)beg / SampleFrequency) + TimeOffset;

                double min = y;
                double max = y;

                for (int i = beg; i < end; i++)
                {
                    y = _values[i];
                    if (min > y)
                    {
                        min = y;
                    }

                    if (max < y)
                    {
                        max = y;
                    }
                }

                reducedPoints[pos].Min = min;
                reducedPoints[pos].Max = max;
                // After the loop y holds the last sample before end; for an empty bucket it is
                // still the entry value.
                reducedPoints[pos].Exit = y;
            }
        });

        List<Point> list = new List<Point>();
        foreach (var p in reducedPoints)
        {
            if (!Double.IsNaN(p.time))
            {
                list.Add(new Point(p.time, p.Entry));
                // Min and max are added only when they differ from both entry and exit, so no
                // value is repeated; a flat bucket gives one point.
                if (p.Entry != p.Min && p.Exit != p.Min)
                {
                    list.Add(new Point(p.time, p.Min));
                }

                if (p.Entry != p.Max && p.Exit != p.Max)
                {
                    list.Add(new Point(p.time, p.Max));
                }

                if (p.Entry != p.Exit)
                {
                    list.Add(new Point(p.time, p.Exit));
                }
            }
        }

        return list;
    } 
    #endregion
}
