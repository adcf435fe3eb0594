/*
 * Places each right Y axis in a ChartControl along the plot's right edge, shifting the N-th one
 * outward by N×90 so they fill the reserved margin side by side.
 */
using System.Linq;
using System.Windows;

namespace GenericUIModule.Chart
{
    public class RightYAxis : YAxis
    {
        public static readonly double AxisWidth = 90.0;
        protected override void OnChartRangeChange()
        {
            var parent = this.Parent as ChartControl;
            if (parent != null)
            {
                var index = parent.Items.OfType<RightYAxis>().ToList().IndexOf(this);
                var offset = new Vector(index * AxisWidth, 0);
                Begin = ChartRange.BottomRight + offset;
                End = ChartRange.TopRight + offset;
            }
        }
    }
}
