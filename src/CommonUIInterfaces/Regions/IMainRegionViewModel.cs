namespace CommonUIInterfaces.Regions
{
    /// <summary>
    /// GetsActiveView is also called with false, so it must handle deactivation as well as
    /// activation.
    /// </summary>
    public interface IMainRegionViewModel
    {
        /// <summary>
        /// The Headline for the active view. 
        /// </summary>
        /// <remarks>***Im Moment noch nicht benutzt.***</remarks>
        object Headline1 { get; }

        /// <summary>
        /// s component is called when this viewmodel becomes active.
        /// </summary>
        /// <param name="active">True if this viewmodel becomes the active view.</param>
        void GetsActiveView(bool active);
    }
}
