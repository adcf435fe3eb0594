/*
 * Defines the suffixes of a "PeakVueWaveform" widget, which are its data, value range and unit id.
 * It registers the widget's header as version 1 through the shared header writer.
 */
using System;
using System.CodeDom;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataPeakVueWaveformWidgetPaths
    {
        #region Fields

        public const string UI_TYPE_NAME_FIELDS = "PeakVueWaveform";
        public const int UI_TYPE_VERSION_FIELDS = 1;

        /// <summary>
        /// These keys sit directly below the widget path; for example, path "W" gives "W.Data".
        /// </summary>
        public const string DATA = ".Data";

        public const string VALUE_RANGE_MIN = ".ValueRangeMin";
        public const string VALUE_RANGE_MAX = ".ValueRangeMax";
        public const string UNIT_ID = ".UnitId";

        public static void SetUiWidget(BsonParser.BsonDocument bson,
                                       string path,
                                       Int32 priority,
                                       GuiWidgetOrder order,
                                       string titleId)
        {
            UIMetaDataBasicWidgetPaths.SetUiWidget(bson, path, UI_TYPE_NAME_FIELDS, UI_TYPE_VERSION_FIELDS, priority, order, titleId);
        }
        #endregion Fields
    }
}
