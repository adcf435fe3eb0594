/*
 * Draws a straight line at ValueIn as two points in axis units spanning the other axis's full
 * range. Setting ValueIn redraws it through UpdatePoints, and the crosshair value is ValueIn
 * wherever the pointer is.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GenericUIModule.Chart;

/// <summary>
/// A straight line at one value across the chart: vertical at X = ValueIn, horizontal at Y =
/// ValueIn.
/// </summary>
public class SingleLine : AbstractSeries
{
    public Orientation Orientation { get; set; } = Orientation.Horizontal;

    private double _valueIn = double.NaN;
    public double ValueIn
    {
        get => _valueIn;
        set
        {
            _valueIn = value;
            UpdatePoints();
        }
    }

    protected override IEnumerable<Point> GetValuePoints()
    {
        // NaN is the initial value, so no line is drawn until ValueIn is set.
        if (double.IsNaN(ValueIn))
            return Enumerable.Empty<Point>();
        if (Orientation == Orientation.Vertical)
            return new[] { new Point(ValueIn, YAxis.RangeMin), new Point(ValueIn, YAxis.RangeMax) };
        return new[] { new Point(XAxis.RangeMin, ValueIn), new Point(XAxis.RangeMax, ValueIn) };
    }

    public override double GetValue(Point p)
    {
        return ValueIn;
    }
}
