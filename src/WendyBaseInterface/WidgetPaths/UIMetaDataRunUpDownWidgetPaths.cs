namespace WendyBaseInterface.WidgetPaths
{
    /// <summary>
    /// Class names used to get meta data fields within the UI Meta data bson document 
    /// for the RunUpDown Data widget.
    /// </summary>
    public class UIMetaDataRunUpDownWidgetPaths
    {
        /// <summary>
        /// The ui type name of this widget (used to validate the correct UI meta-data is loaded.)
        /// </summary>
        public const string UI_TYPE_NAME_FIELDS = "RunUpDown";

        /// <summary>
        /// The current ui version of the fields
        /// </summary>
        public const int UI_TYPE_VERSION_FIELDS = 1;

        /// <summary>Possible value inside the bson structure.</summary>
        public const string UNIT_ID = ".UnitId";

        /// <summary>Possible value inside the bson structure.</summary>
        public const string VALUE_RANGE_MIN = ".ValueRangeMin";

        /// <summary>Possible value inside the bson structure.</summary>
        public const string VALUE_RANGE_MAX = ".ValueRangeMax";

        /// <summary>Possible value inside the bson structure.</summary>
        public const string SPEED_RANGE_MIN = ".SpeedRangeMin";

        /// <summary>Possible value inside the bson structure.</summary>
        public const string SPEED_RANGE_MAX = ".SpeedRangeMax";

        /// <summary>Possible value inside the bson structure.</summary>
        public const string DATA = ".Data";
    }
}
