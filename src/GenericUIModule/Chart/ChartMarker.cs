/*
 * Holds the two pixel ends of a mouse drag and whether the mark is shown, starting collapsed.
 * Start and Stop call OnPositionChanged only when their value really changes, so a subclass can
 * notify values derived from them. ZIndex 100 puts the mark above axes (10) and series (1).
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace GenericUIModule.Chart;

/// <summary>
/// A mark of a mouse drag in the ChartControl, shown (Visible) from Start to Stop.
/// </summary>
public abstract class ChartMarker : FrameworkContentElement, IChartItem, INotifyPropertyChanged
{
    private Visibility _visible = Visibility.Collapsed;
    public Visibility Visible
    {
        get => _visible;
        set => SetField(ref _visible, value);
    }

    private Point _start;
    public Point Start
    {
        get => _start;
        set
        {
            // The Start notification is raised first, then the hook, so a derived value is
            // announced after its input.
            if (SetField(ref _start, value)) OnPositionChanged();
        }
    }

    private Point _stop;
    public Point Stop
    {
        get => _stop;
        set
        {
            if (SetField(ref _stop, value)) OnPositionChanged();
        }
    }

    public Rect ChartRange { get; set; }

    public double ZIndex => 100;

    protected virtual void OnPositionChanged()
    {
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
