namespace BobToWendyConverterModule.Converter
{
    /// <summary>
    /// Priorities of the Zalmevan2 to Dixon transfers by the kind of monitor profile; they rank
    /// below the transfers onto the Dixon HW8, Dixon4, Dixon5 and Dixon6 cards, which also take
    /// these sources.
    /// </summary>
    public static class DeviceType
    {
        public const int Speed = 35;
        public const int SMax = 36;
    }
}
