namespace GenericUIModule.WidgetDescription
{
    /// <summary>
    /// order of limit calculation
    /// </summary>
    public enum GuiLimitOrder
    {
        /// <summary>
        /// Values set the calculation order; gaps leave room for inserting steps.
        /// </summary>
        MULTIPLIER = 20,
        SUPPRESSION = 30,
        SUPPRESSION_ANALYSIS = 40,
    }
}
