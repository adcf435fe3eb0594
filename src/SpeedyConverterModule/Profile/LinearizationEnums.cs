namespace SpeedyConverterModule.Profile
{
    /// <summary>
    /// Lines of the multipoint linearization: line 1 is the first point, the one the gain is
    /// adjusted at.
    /// </summary>
    public enum LinePointEnum
    {
        LineOne = 1
    }

    /// <summary>
    /// Decimal places of a linearization point's coordinates (LinearizationPoint(int)).
    /// </summary>
    public enum LinearizationPointCoord
    {
        Pos = 3
    }
}
