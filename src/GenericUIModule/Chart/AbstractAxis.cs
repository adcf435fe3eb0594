using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace GenericUIModule.Chart;

/// <summary>
/// An axis of the ChartControl: the pixel line from Begin to End (placed by the subclass from the
/// chart range) carries the value range RangeMin..RangeMax.
/// </summary>
public abstract class AbstractAxis : FrameworkContentElement, IChartItem, INotifyPropertyChanged
{
    private const int TickCount = 5;

    private string _id;
    public string Id
    {
        get => _id;
        set => SetField(ref _id, value);
    }

    private object _label;
    public object Label
    {
        get => _label;
        set => SetField(ref _label, value);
    }

    private string _unitId;
    public string UnitId
    {
        get => _unitId;
        set => SetField(ref _unitId, value);
    }

    /// <summary>
    /// Format of a value of this axis, e.g. for the tick labels and the crosshair.
    /// </summary>
    private string _format = "{0:N2}";
    public string Format
    {
        get => _format;
        set => SetField(ref _format, value);
    }

    private bool _showGrid;
    public bool ShowGrid
    {
        get => _showGrid;
        set => SetField(ref _showGrid, value);
    }

    /// <summary>
    /// NaN lets ChartControl.SetInitRange fit the bound to the data.
    /// </summary>
    public double DefaultRangeMin { get; set; } = double.NaN;

    public double DefaultRangeMax { get; set; } = double.NaN;

    private double _rangeMin;
    public double RangeMin
    {
        get => _rangeMin;
        private set => SetField(ref _rangeMin, value);
    }

    private double _rangeMax = 1;
    public double RangeMax
    {
        get => _rangeMax;
        private set => SetField(ref _rangeMax, value);
    }

    private Point _begin;
    public Point Begin
    {
        get => _begin;
        protected set => SetField(ref _begin, value);
    }

    private Point _end;
    public Point End
    {
        get => _end;
        protected set => SetField(ref _end, value);
    }

    private Rect _chartRange;
    public Rect ChartRange
    {
        get => _chartRange;
        set
        {
            _chartRange = value;
            OnChartRangeChange();
            UpdateTicks();
            OnPropertyChanged(nameof(ChartRange));
        }
    }

    public ObservableCollection<TickMark> Ticks { get; } = new ObservableCollection<TickMark>();

    public double ZIndex => 10;

    /// <summary>
    /// Places Begin and End from the ChartRange.
    /// </summary>
    protected abstract void OnChartRangeChange();

    public void SetRange(double min, double max)
    {
        RangeMin = min;
        RangeMax = max;
        UpdateTicks();
    }

    /// <summary>
    /// The axis value at the foot of the perpendicular from the pixel p onto the axis line.
    /// </summary>
    public double ProjectPoint(Point p)
    {
        var axis = End - Begin;
        var t = axis.LengthSquared == 0 ? 0 : Vector.Multiply(p - Begin, axis) / axis.LengthSquared;
        return RangeMin + t * (RangeMax - RangeMin);
    }

    /// <summary>
    /// The pixel of the value on the axis line.
    /// </summary>
    public Point ProjectValue(double value)
    {
        var range = RangeMax - RangeMin;
        var t = range == 0 ? 0 : (value - RangeMin) / range;
        return Begin + (End - Begin) * t;
    }

    private void UpdateTicks()
    {
        Ticks.Clear();
        for (int i = 0; i <= TickCount; i++)
        {
            var value = RangeMin + (RangeMax - RangeMin) * i / TickCount;
            Ticks.Add(new TickMark { Location = ProjectValue(value), ShowGrid = ShowGrid, Lable = String.Format(Format, value) });
        }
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
