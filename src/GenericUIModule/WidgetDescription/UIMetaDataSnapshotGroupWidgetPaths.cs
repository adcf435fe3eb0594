/*
 * Defines the SnapshotGroup UI type name, version 1 and the field suffixes of a snapshot-group
 * widget. SetUiWidget forwards to the basic widget helper with these type values.
 */
using BsonParser;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataSnapshotGroupWidgetPaths
    {
        public const string UI_TYPE_NAME_FIELDS = "SnapshotGroup";
        public const int UI_TYPE_VERSION_FIELDS = 1;

        /// <summary>
        /// Callers pass only path, priority, order and title id; the type name and version always
        /// come from the constants above.
        /// </summary>
        public static void SetUiWidget(BsonDocument bson, string path, int priority, GuiWidgetOrder order, string titleId)
        {
            UIMetaDataBasicWidgetPaths.SetUiWidget(
               bson, path,
               UI_TYPE_NAME_FIELDS, UI_TYPE_VERSION_FIELDS,
               priority, order, titleId);
        }

        /// <summary>
        /// Field suffixes begin with a dot so they can follow a widget path directly.
        /// </summary>
        public const string ACTIVE = ".Active";

        public const string FMAX = ".FMax";

        public const string SAMPLE_FREQ = ".SampleFreq";

        public const string CHANNEL_CNT = ".ChannelCnt";

        public const string STATE = ".State";

        public const string CAPTURE_PROGRESS = ".CaptureProgress";

        public const string COLLECTION_PROGRESS = ".CollectionProgress";

        public const string LAST_RUNTIME = ".LastRuntime";

        public const string LAST_RUN_RESULT = ".LastRunResult";

    }
}
