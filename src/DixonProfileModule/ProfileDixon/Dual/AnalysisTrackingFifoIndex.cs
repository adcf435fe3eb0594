namespace DixonProfileModule.ProfileDixon.Dual
{
    /// <summary>
    /// Value indexes of the not-first-order tracking block (component 57), as the SMax
    /// measurement addresses them.
    /// </summary>
    public enum AnalysisTrackingFifoIndex : short
    {
        Peak2Peak = 2,
        RMS = 3,
        Zero2Peak = 4,
    }

    /// <summary>
    /// Value index of the PeakVue signal in the measurement block of the PeakVue channel.
    /// </summary>
    public enum VibrationDetectorSensorInputDataIndex : short
    {
        Signal = 4,
    }
}
