/*
 * Registers the header of a "PeakPhase" widget, version 1. It passes those fixed values, together
 * with the caller's path, priority, order and title id, to UIMetaDataBasicWidgetPaths.SetUiWidget,
 * and defines no further key suffixes.
 */
using System;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataPeakPhaseWidgetPaths
    {
        #region Fields

        public const string UI_TYPE_NAME_FIELDS = "PeakPhase";
        public const int UI_TYPE_VERSION_FIELDS = 1;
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
