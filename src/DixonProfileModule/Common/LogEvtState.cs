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
        TRIGGERED = 3,

        /// <summary>
        /// Names under which the relay card's events (TalraRa LogEvtHelperRc) give the states above: an
        /// event raised (Set), cleared again (Cleared) or a one-shot event (Event).
        /// </summary>
        Set = ENTERED,
        Cleared = LEFT,
        Event = TRIGGERED
    }
}
