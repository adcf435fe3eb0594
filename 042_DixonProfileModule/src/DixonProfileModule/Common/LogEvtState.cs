namespace DixonProfileModule.Common
{
    /// <summary>
    /// The numeric values are used as stored codes, so they must not be renumbered.
    /// </summary>
    public enum LogEvtState
    {
        UNDEFINED = 0,
        ENTERED = 1,
        LEFT = 2,
        TRIGGERED = 3
    }
}
