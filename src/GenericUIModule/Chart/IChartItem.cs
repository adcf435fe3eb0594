using System.Windows;

namespace GenericUIModule.Chart;

/// <summary>
/// Interface for objects that are ChartItem for the ChartControl
/// </summary>
public interface IChartItem
{
    /// <summary>
    /// Get or Set the range this DataSerice is set in
    /// </summary>
    Rect ChartRange { get; set; }

    /// <summary>
    /// Get the Z index of this ChartSeries
    /// </summary>
    double ZIndex { get; }
}
