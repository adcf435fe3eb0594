namespace GenericUIModule.Views.Converter;

/// <summary>
/// Enumeration of needed 3by3 positions
/// </summary>
public enum PositionEnum
{
    /// <summary>
    /// Nine cells of a 3 by 3 grid, row by row from top left.
    /// </summary>
    TopLeft,
    TopCenter,
    TopRight,
    CenterLeft,
    CenterCenter,
    CenterRight,
    BottomLeft,
    BottomCenter,
    BottomRight
}
