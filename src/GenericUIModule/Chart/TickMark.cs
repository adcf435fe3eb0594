/*
 * Holds one tick of an axis: its position, an optional clip geometry, whether a grid line is drawn
 * and its label text.
 */
using System.Windows;
using System.Windows.Media;

namespace GenericUIModule.Chart;

public class TickMark
{
    /// <summary>
    /// Stays at the origin until Location is set.
    /// </summary>
    private Point _location = new Point(0, 0);
    private Geometry _clip;
    private bool _showGrid;
    private string _lable = string.Empty;

    #region Property

    public Point Location
    {
        get { return _location; }
        set { _location = value; }
    }

    public Geometry Clip
    {
        get { return _clip; }
        set { _clip = value; }
    }

    public bool ShowGrid
    {
        get { return _showGrid; }
        set { _showGrid = value; }
    }

    public string Lable
    {
        get { return _lable; }
        set { _lable = value; }
    }

    #endregion
}
