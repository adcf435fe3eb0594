/*
 * Defines the UI type name "FFT", version 1 and the field suffixes of an FFT widget. SetUiWidget
 * forwards to the basic widget helper with these fixed type values.
 */
using BsonParser;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataFFTWidgetPaths
    {
        public const string UI_TYPE_NAME_FIELDS = "FFT";
        public const int UI_TYPE_VERSION_FIELDS = 1;

        public static void SetUiWidget(BsonDocument bson, string path, int priority, GuiWidgetOrder order, string titleId)
        {
            UIMetaDataBasicWidgetPaths.SetUiWidget(
               bson, path,
               UI_TYPE_NAME_FIELDS, UI_TYPE_VERSION_FIELDS,
               priority, order, titleId);
        }

        /// <summary>
        /// Field suffixes begin with a dot so they can be appended directly to a path.
        /// </summary>
        public const string UNIT_ID = ".UnitId";

        public const string VALUE_RANGE_MIN = ".ValueRangeMin";

        public const string VALUE_RANGE_MAX = ".ValueRangeMax";

        public const string SPECTRUM_RANGE = ".SpectrumRange";

        public const string DATA = ".Data";

    }
}
