/*
 * Lays the axis along the chart range's bottom edge, left corner to right.
 */
namespace GenericUIModule.Chart;

public class BottomXAxis : AbstractAxis
{
    public static readonly double AxisHeight = 50;

    protected override void OnChartRangeChange()
    {
        Begin = ChartRange.BottomLeft;
        End = ChartRange.BottomRight;
    }
}
