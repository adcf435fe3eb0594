/*
 * Describes the key layout of an "Order" widget, with suffixes for result validity and peak unit
 * and per-order name, peak and phase entries. It registers the header as type "Order", version 1.
 */
using System;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataOrderWidgetPaths
    {
        #region Fields

        public const string UI_TYPE_NAME_FIELDS = "Order";
        public const int UI_TYPE_VERSION_FIELDS = 1;
        
        public const string PEAK_UNIT_ID = ".PeakUnitId";
        public const string IS_ORDER_RESULT_VALID = ".IsOrderResultValid";
        /// <summary>
        /// Orders are indexed by an integer rather than a string key, so n = 3 gives
        /// ".Orders.3.Peak".
        /// </summary>
        public static string ORDER_NAME(Int32 n) { return ".Orders." + n.ToString() + ".Name"; }
        public static string ORDER_PEAK(Int32 n) { return ".Orders." + n.ToString() + ".Peak"; }
        public static string ORDER_PHASE(Int32 n) { return ".Orders." + n.ToString() + ".Phase"; }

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
