namespace DixonProfileModule.ProfileDixon.SMax
{
    /// <summary>
    /// Slots of the speed start trigger modes as the speed settings helper fills them: sub speed,
    /// stationary (nominal speed minus tolerance), instationary (nominal speed plus tolerance)
    /// and over speed.
    /// </summary>
    public static class SpeedStartTriggerMode
    {
        public enum ESpeedStartTriggerMode
        {
            SUBSPEED = 0,
            NOMINALSPEED_STATION = 1,
            NOMINALSPEED_INSTAT = 2,
            OVERSPEED = 3,
        }
    }
}
