namespace BobToWendyConverterModule.Converter
{
    /// <summary>
    /// Priorities of the transfers onto the Dixon universal monitor (UM) card, by the card
    /// hardware they build for. A transfer for HW8 ranks above the one for the HW7 card, which
    /// also takes HW8 devices, and the Zalmevan one above the Zalmevan to Dixon transfer (25).
    /// </summary>
    public enum UMTypes : ushort
    {
        UM16 = 16,
        UM16Hw8 = 17,
        UM16Hw8Zalmevan = 26
    }
}
