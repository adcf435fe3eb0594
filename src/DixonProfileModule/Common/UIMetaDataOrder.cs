namespace DixonProfileModule.Common
{
    /// <summary>
    /// UIOrder values of the card-wide status widgets that StatusHelper writes (the Wendy cards
    /// write the same widgets with these numbers).
    /// </summary>
    public static class UIMetaDataOrder
    {
        public const int CARD_HEALTH = 10;
        public const int GLOBAL_SERVICE = 50;
    }
}
