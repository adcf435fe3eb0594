using System.Collections.Generic;
using System.Windows;
using CommonCalculationInterface;

namespace GenericUIModule.Chart;

/// <summary>
/// The tach pulses of a waveform: a vertical line over the Y axis range at each tach time within
/// the range of the X axis.
/// </summary>
public class TachSeries : AbstractSeries
{
    private IWaveformWithTach _waveForm;
    public IWaveformWithTach WaveForm
    {
        get => _waveForm;
        set
        {
            _waveForm = value;
            UpdatePoints();
        }
    }

    protected override IEnumerable<Point> GetValuePoints()
    {
        if (WaveForm == null || WaveForm.NumberOfTach == 0)
            yield break;

        var times = new double[WaveForm.NumberOfTach];
        WaveForm.GetTachTimes(times, 0, 0, times.Length);
        foreach (var t in times)
        {
            if (t < XAxis.RangeMin || t > XAxis.RangeMax)
                continue;
            yield return new Point(t, YAxis.RangeMin);
            yield return new Point(t, YAxis.RangeMax);
            yield return new Point(t, YAxis.RangeMin);
        }
    }

    /// <summary>
    /// A pulse has no value.
    /// </summary>
    public override double GetValue(Point p)
    {
        return double.NaN;
    }
}
