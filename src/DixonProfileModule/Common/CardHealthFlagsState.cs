namespace DixonProfileModule.Common
{
    /// <summary>
    /// Numbered states of a card health flag in a FlagsExt widget: the states are tried in this
    /// order, so LOW (danger) wins over MEDIUM (warning), and HIGH is the Ok fallback.
    /// </summary>
    public static class CardHealthFlagsState
    {
        public const int LOW = 1;
        public const int MEDIUM = 2;
        public const int HIGH = 3;
    }
}
