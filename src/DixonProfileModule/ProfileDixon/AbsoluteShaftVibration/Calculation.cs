namespace DixonProfileModule.ProfileDixon.AbsoluteShaftVibration
{
    /// <summary>
    /// Calculation code of the combined vibration block: 0 adds the two weighted data sources
    /// (Factor1 * value1 + Factor2 * value2), as the CommonProfileModule and SMax profiles write it.
    /// </summary>
    public enum Calculation : short
    {
        ABS_PLUS = 0,
    }
}
