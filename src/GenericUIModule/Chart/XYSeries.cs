using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GenericUIModule.Chart;

/// <summary>
/// Points given in axis units, drawn as a line in their order.
/// </summary>
public class XYSeries : AbstractSeries
{
    private IEnumerable<Point> _pointsIn;
    public IEnumerable<Point> PointsIn
    {
        get => _pointsIn;
        set
        {
            _pointsIn = value;
            UpdatePoints();
        }
    }

    protected override IEnumerable<Point> GetValuePoints()
    {
        return PointsIn ?? Enumerable.Empty<Point>();
    }

    /// <summary>
    /// The Y of the point nearest to the X value of the pixel; NaN without points.
    /// </summary>
    public override double GetValue(Point p)
    {
        if (PointsIn == null || !PointsIn.Any() || XAxis == null)
            return double.NaN;
        var x = XAxis.ProjectPoint(p);
        return PointsIn.OrderBy(pt => System.Math.Abs(pt.X - x)).First().Y;
    }
}
