/*
 * Draws the axis up the left edge of the chart range, shifting each later LeftYAxis of the parent
 * one AxisWidth further left.
 */
using System.Linq;
using System.Windows;

namespace GenericUIModule.Chart;

public class LeftYAxis : YAxis
{
    public static readonly double AxisWidth = 90;

    protected override void OnChartRangeChange()
    {
        if (Parent is ChartControl ctrl)
        {
            // The third such axis (index 2) is shifted by -180.
            var index = ctrl.Items.OfType<LeftYAxis>().ToList().IndexOf(this);
            var delta = new Vector(index * (-AxisWidth), 0);
            Begin = ChartRange.BottomLeft + delta;
            End = ChartRange.TopLeft + delta;
        }
    }
}
