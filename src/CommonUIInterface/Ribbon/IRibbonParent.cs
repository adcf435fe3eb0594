namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// Ribbon elements go under ParentName and are sorted ascending by Order, so 1 comes before 5.
    /// </summary>
    public interface IRibbonParent
    {
        /// <summary>
        /// Gets the ribbonname of the ribbonelement. This element will be created in the Parent of this type.
        /// Example: For a ribbonfolder always return "Parent" and represents the tab in the ribbonframework.
        /// </summary>
        string ParentName { get; }

        /// <summary>
        /// Gets the order of the element. Lower numbers before highter numbers.
        /// </summary>
        int Order { get; }
    }
}
