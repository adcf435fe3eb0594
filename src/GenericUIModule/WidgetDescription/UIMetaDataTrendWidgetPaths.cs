/*
 * Defines the suffixes of a "Trend" widget, which are unit id, value range and value. It offers
 * two ways to register the header with version 1, either by title id or by literal title.
 */
using System;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataTrendWidgetPaths
    {
        #region Fields

        public const string UI_TYPE_NAME_FIELDS = "Trend";
        public const int UI_TYPE_VERSION_FIELDS = 1;

        /// <summary>
        /// These keys sit directly under the widget path and take no index.
        /// </summary>
        public const string UNIT_ID = ".UnitId";
        public const string VALUE_RANGE_MIN = ".ValueRangeMin";
        public const string VALUE_RANGE_MAX = ".ValueRangeMax";
        public const string VALUE = ".Value";

        public static void SetUiWidget(BsonParser.BsonDocument bson,
                                       string path,
                                       Int32 priority,
                                       GuiWidgetOrder order,
                                       string titleId)
        {
            UIMetaDataBasicWidgetPaths.SetUiWidget(bson, path, UI_TYPE_NAME_FIELDS, UI_TYPE_VERSION_FIELDS, priority, order, titleId);
        }

        /// <summary>
        /// Use this variant when the caller already has the final title text, which is stored under
        /// ".Name.C". The id-based SetUiWidget writes ".Name.TT" instead.
        /// </summary>
        public static void SetUiWidgetWithConstandName(BsonParser.BsonDocument bson,
                                                       string path,
                                                       Int32 priority,
                                                       GuiWidgetOrder order,
                                                       string title)
        {
            UIMetaDataBasicWidgetPaths.SetUiWidgetWithConstandName(bson, path, UI_TYPE_NAME_FIELDS, UI_TYPE_VERSION_FIELDS, priority, order, title);
        }

        #endregion Fields
    }
}
