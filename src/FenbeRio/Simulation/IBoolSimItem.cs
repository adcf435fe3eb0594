namespace FenbeRio.Simulation
{
    /// <summary>
    /// One simulated boolean input channel.
    /// </summary>
    public interface IBoolSimItem
    {
        string Description { get; }

        bool Value { get; set; }

        /// <summary>
        /// Set-only, so writes can go through a path separate from Value.
        /// </summary>
        bool UpdateValue { set; }

        bool Simulate { get; set; }

        /// <summary>
        /// NA means the item is not bound to any channel.
        /// </summary>
        SimInputChannelType InputChannelId { get; set; }

        string EvalTranslationOrFallback { get; }
    }
}
