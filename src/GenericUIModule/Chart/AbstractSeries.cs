/*
 * Turns a series' values in axis units into pixel points for drawing. A subclass supplies the
 * values through GetValuePoints and answers GetValue. UpdatePoints projects each value through
 * XAxis and YAxis and adds the MoveX/MoveY offset. Both axes must be set first, and setting
 * ChartRange also sets Clip to that rectangle.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace GenericUIModule.Chart;

/// <summary>
/// Common part of the series of the ChartControl: the axes it is drawn on and its points in pixels
/// (Points), recomputed by UpdatePoints from the values of the subclass.
/// </summary>
public abstract class AbstractSeries : FrameworkContentElement, IXAndYAxisSeries, IChartItem, INotifyPropertyChanged
{
    private string _displayName;
    public string DisplayName
    {
        get => _displayName;
        set => SetField(ref _displayName, value);
    }

    public AbstractAxis XAxis { get; set; }

    public AbstractAxis YAxis { get; set; }

    public string XAxisId { get; set; }

    public string YAxisId { get; set; }

    private Brush _lineColor = Brushes.LightBlue;
    public Brush LineColor
    {
        get => _lineColor;
        set => SetField(ref _lineColor, value);
    }

    private double _moveX;
    public double MoveX
    {
        get => _moveX;
        set
        {
            // Only a real change recomputes the points, so setting the same offset again does no
            // work.
            if (SetField(ref _moveX, value)) UpdatePoints();
        }
    }

    private double _moveY;
    public double MoveY
    {
        get => _moveY;
        set
        {
            if (SetField(ref _moveY, value)) UpdatePoints();
        }
    }

    private Rect _chartRange;
    public Rect ChartRange
    {
        get => _chartRange;
        set
        {
            _chartRange = value;
            // ChartRange raises no change notification of its own; views learn of the new plot
            // area only through Clip, which keeps the line inside that rectangle.
            Clip = new RectangleGeometry(value);
        }
    }

    private Geometry _clip;
    public Geometry Clip
    {
        get => _clip;
        set => SetField(ref _clip, value);
    }

    private PointCollection _points = new PointCollection();
    public PointCollection Points
    {
        get => _points;
        private set => SetField(ref _points, value);
    }

    public double ZIndex => 1;

    /// <summary>
    /// The points to draw, in axis units.
    /// </summary>
    protected abstract IEnumerable<Point> GetValuePoints();

    public abstract double GetValue(Point p);

    public void UpdatePoints()
    {
        // Without both axes no pixel can be computed, so any earlier points are dropped rather
        // than left stale.
        if (XAxis == null || YAxis == null)
        {
            Points = new PointCollection();
            return;
        }
        // The X pixel comes only from the X axis and the Y pixel only from the Y axis. For
        // example, if the X axis maps 0..10 to pixels 0..100 and MoveX is 5, the value 2 lands at
        // pixel 25.
        Points = new PointCollection(GetValuePoints().Select(x => new Point(XAxis.ProjectValue(x.X).X + MoveX, YAxis.ProjectValue(x.Y).Y + MoveY)));
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public event PropertyChangedEventHandler PropertyChanged;
}
