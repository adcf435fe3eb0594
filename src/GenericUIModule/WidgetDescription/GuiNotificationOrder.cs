namespace GenericUIModule.WidgetDescription
{
    /// <summary>
    /// List of GuiNotification in increasing alert level.
    /// </summary>
    public enum GuiNotificationOrder
    {
        /// <summary>
        /// Higher values mean a higher alert level, so ordering by value sorts by severity.
        /// </summary>
        BYPASS_ACTIVE = 100,
        BYPASS_AFFECTS_COK = 200,
        LIMIT_SUPPRESSION_ACTIVE = 300,
        SIMULATION_ACTIVE = 400,
        TESTVALUE_ACTIVE = 500,
        OUT_OF_SPEED_RANGE = 600,
        OUT_OF_NOMIALSPEED_FOR_PEAKPHASE = 700,
    }
}
