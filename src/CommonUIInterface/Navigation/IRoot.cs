namespace CommonUIInterface.Navigation
{
    /// <summary>
    /// Container is used to store a view as head object into navigation control
    /// </summary>
    public interface IRoot
    {
        /// <summary>
        /// The stored view; this container adds no other state.
        /// </summary>
        object View { get; }
    }
}
