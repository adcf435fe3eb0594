using System.Windows;

namespace GenericUIModule.Chart;

/// <summary>
/// The frame drawn while a zoom is dragged from Start to Stop.
/// </summary>
public class ZoomWindow : ChartMarker
{
    public Rect Frame => new Rect(Start, Stop);

    protected override void OnPositionChanged()
    {
        OnPropertyChanged(nameof(Frame));
    }
}

/// <summary>
/// The arrow drawn while the chart is moved from Start to Stop.
/// </summary>
public class MoveArrow : ChartMarker
{
}
