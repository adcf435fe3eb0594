namespace GenericUIModule.WidgetDescription
{
    /// <summary>
    /// Kinds of status widgets, by the priority (UIPriority) the profiles give them: the relay
    /// card's flag widgets are shown with priority 1.
    /// </summary>
    public enum GuiWidgetType
    {
        FlagsExt = 1
    }
}
