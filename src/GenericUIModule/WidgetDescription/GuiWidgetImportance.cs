namespace GenericUIModule.WidgetDescription
{
    /// <summary>
    /// The priority (UIPriority) a profile gives a status widget: the main widgets of a card or
    /// service are shown with 1, their additional information with 2.
    /// </summary>
    public enum GuiWidgetImportance
    {
        NORMAL = 1,
        BELOW_NORMAL = 2
    }
}
