using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonCalculationInterface;

namespace GenericUIModule.Chart;

/// <summary>
/// A waveform drawn over the range of its X axis.
/// </summary>
public class LineSeries : AbstractSeries
{
    private IWaveform _waveForm;
    public IWaveform WaveForm
    {
        get => _waveForm;
        set
        {
            _waveForm = value;
            UpdatePoints();
        }
    }

    /// <summary>
    /// About one point per pixel column, whatever the length of the waveform.
    /// </summary>
    protected override IEnumerable<Point> GetValuePoints()
    {
        if (WaveForm == null)
            return Enumerable.Empty<Point>();
        return WaveForm.GetReducedPointset(System.Math.Max(1, (int)ChartRange.Width), XAxis.RangeMin, XAxis.RangeMax);
    }

    /// <summary>
    /// The sample at the X value of the pixel; NaN outside the waveform.
    /// </summary>
    public override double GetValue(Point p)
    {
        if (WaveForm == null || XAxis == null)
            return double.NaN;
        var x = XAxis.ProjectPoint(p);
        var points = WaveForm.GetReducedPointset(1, x, x);
        return points.Count > 0 ? points[0].Y : double.NaN;
    }
}
