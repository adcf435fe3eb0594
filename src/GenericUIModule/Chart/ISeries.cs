using CommonCalculationInterface;
using System.Windows;

namespace GenericUIModule.Chart;

/// <summary>
/// Interface for a series to be drawn on a chart
/// </summary>
public interface ISeries
{
    /// <summary>
    /// Get the indentifying string for this Series
    /// </summary>
    string DisplayName { get; }

    /// <summary>
    /// Get or set the X axis for this series
    /// </summary>
    AbstractAxis XAxis { get; set; }

    /// <summary>
    /// Get the id of the x Axis
    /// </summary>
    string XAxisId { get; }

    /// <summary>
    /// Get or set the translation in x direction
    /// </summary>
    double MoveX { get; set; }

    /// <summary>
    /// Get or set the translation in y direction
    /// </summary>
    double MoveY { get; set; }

    /// <summary>
    /// Updates the points to be drawn 
    /// </summary>
    void UpdatePoints();
}

/// <summary>
/// Interface for series whos points are set based on an x axis
/// </summary>
public interface IXAndYAxisSeries : ISeries
{
    /// <summary>
    /// Get or set the Axis in y dirction
    /// </summary>
    AbstractAxis YAxis { get; set; }

    /// <summary>
    /// Get the Axis id in y dirction
    /// </summary>
    string YAxisId { get; }

    /// <summary>
    /// Get corresponding value for an x value
    /// </summary>
    /// <param name="p">x value</param>
    double GetValue(Point p);
}

/// <summary>
/// Summary of one bucket of samples; a NaN time marks the bucket as unused.
/// </summary>
public struct ReducedPoint
{
    public double Entry;
    public double Exit;
    public double Min;
    public double Max;
    /// <summary>
    /// All bucket points are drawn at this one time, the first sample's time.
    /// </summary>
    public double time;
}
