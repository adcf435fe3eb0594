namespace CommonUIInterface.CommonView
{
    /// <summary>
    /// Interface for linearisation points for
    /// value types:
    /// DisplayPosition and Voltage are percentages
    /// relativ to full scale of linearisation.
    /// </summary>
    public interface ILinearizationPoint
    {
        /// <summary>
        /// Paired with Voltage; both share the same full-scale reference.
        /// </summary>
        float DisplayPosition { get; }
        float Voltage { get; }
    }
}
