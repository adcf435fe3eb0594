namespace WebBrowserModule
{
    /// <summary>
    /// Values are explicit so stored or compared integers keep their meaning if members are
    /// reordered.
    /// </summary>
    public enum RelayCardEditorViewMode
    {
        EDITOR_VIEW = 0,
        ONLINE_VIEW = 1,
        READ_ONLY_VIEW = 2
    }
}
