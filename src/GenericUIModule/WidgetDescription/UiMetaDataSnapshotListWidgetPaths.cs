/*
 * Builds the keys of a "SnapshotList" widget in a BsonParser document. SetUiWidget writes the
 * shared header first. After that, each SetItem_ method binds one column of one list item to a
 * BlockDataSource by writing it under "{path}.Items.{itemNo}.<column>.DS". Callers therefore
 * repeat the setters for every item number and every column they want filled. The snapshot time is
 * split into separate entries from year down to microsecond.
 */
using BsonParser;
using System;
using System.CodeDom;

namespace GenericUIModule.WidgetDescription {
    public class UiMetaDataSnapshotListWidgetPaths {
        #region Fields
        public const string UI_TYPE_NAME_FIELDS = "SnapshotList";
        public const int UI_TYPE_VERSION_FIELDS = 1;

        /// <summary>
        /// These header-level suffixes are appended to the widget path by the caller, whereas the
        /// item setters below build their full keys themselves.
        /// </summary>
        public const string TIME_ZONE_ID = ".TimeZoneId";
        public const string TOTAL_ITEMS = ".TotalItems";
        public const string USED_ITEMS = ".UsedItems";

        public static void SetUiWidget(BsonDocument bson,
                                       string path,
                                       Int32 priority,
                                       GuiWidgetOrder order,
                                       string titleId) {
            UIMetaDataBasicWidgetPaths.SetUiWidget(bson, path, UI_TYPE_NAME_FIELDS, UI_TYPE_VERSION_FIELDS, priority, order, titleId);
        }
        /// <summary>
        /// These setters take the widget path and write the value themselves. Path "S" with itemNo
        /// 4 gives "S.Items.4.Id.DS". The data source object is stored rather than a constant
        /// value, and calling again with the same item and column targets the same key.
        /// </summary>
        public static void SetItem_ID(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Id.DS", bds);
        }
        public static void SetItem_Group(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Group.DS", bds);
        }
        public static void SetItem_DirectoryPath(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.DirectoryPath.DS", bds);
        }
        public static void SetItem_Description(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Description.DS", bds);
        }
        public static void SetItem_Result(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Result.DS", bds);
        }
        /// <summary>
        /// The timestamp is split into six keys under ".Time.", and each part is bound separately.
        /// Setting only some of them leaves the other parts unwritten.
        /// </summary>
        public static void SetItem_Time_Year(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Time.Year.DS", bds);
        }
        public static void SetItem_Time_Month(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Time.Month.DS", bds);
        }
        public static void SetItem_Time_Day(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Time.Day.DS", bds);
        }
        public static void SetItem_Time_Hour(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Time.Hour.DS", bds);
        }
        public static void SetItem_Time_Min(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Time.Min.DS", bds);
        }
        public static void SetItem_Time_Sec(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Time.Sec.DS", bds);
        }
        public static void SetItem_Time_MicroSec(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.Time.MicroSec.DS", bds);
        }
        /// <summary>
        /// The channel count and the OK channel count are bound as two separate columns of the same
        /// item.
        /// </summary>
        public static void SetItem_NumberChannels(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.NumberChannels.DS", bds);
        }
        public static void SetItem_NumberChannelsOK(BsonDocument bson, string path, int itemNo, BlockDataSource bds) {
            bson.SetElement($"{path}.Items.{itemNo}.NumberChannelsOK.DS", bds);
        }
        #endregion Fields
    }
}
