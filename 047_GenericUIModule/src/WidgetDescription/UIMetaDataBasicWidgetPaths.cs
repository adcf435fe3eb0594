using System;

namespace GenericUIModule.WidgetDescription
{
    /// <summary>
    /// Layout slot for a widget, stored as its integer value. The values are implicit and start at
    /// O1 = 0, so O2_1 = 6 and O4_6 = 23; inserting or reordering members changes the stored
    /// numbers.
    /// </summary>
    public enum GuiWidgetOrder
    {
        O1 = 0,
        O1_2,
        O1_3,
        O1_4,
        O1_5,
        O1_6,

        O2_1,
        O2_2,
        O2_3,
        O2_4,
        O2_5,
        O2_6,

        O3_1,
        O3_2,
        O3_3,
        O3_4,
        O3_5,
        O3_6,

        O4_1,
        O4_2,
        O4_3,
        O4_4,
        O4_5,
        O4_6
    }

    /// <summary>
    /// The shared header that every widget type writes, plus common color and state names.
    /// </summary>
    public class UIMetaDataBasicWidgetPaths
    {
        #region Fields
        public const string UI_TYPE_NAME = ".UIType.Name";
        public const string UI_TYPE_VERSION = ".UIType.Version";
        public const string UI_PRIORITY = ".UIPriority";
        public const string UI_ORDER = ".UIOrder";
        public const string NAME = ".Name";
        public const string VISIBLE = ".Visible";

        /// <summary>
        /// Color names kept as plain text values.
        /// </summary>
        public const string GREEN = "Green";
        public const string YELLOW = "Yellow";
        public const string RED = "Red";
        public const string GRAY = "Gray";
        public const string BLUE = "Blue";

        /// <summary>
        /// State names kept as plain text values.
        /// </summary>
        public const string OK = "Ok";
        public const string CH_N_OK = "ChNotOk";
        public const string WARNING = "Warning";
        public const string DANGER = "Danger";

        /// <summary>
        /// Writes the type name, version, priority and order as constants (".C") and the title as a
        /// text key (".TT").
        /// </summary>
        public static void SetUiWidget(BsonParser.BsonDocument bson,
                                       string path,
                                       string widgetName,
                                       Int32 widgetVersion,
                                       Int32 priority,
                                       GuiWidgetOrder order,
                                       string titleId,
                                       string titleParam0 = null,
                                       string titleParam1 = null,
                                       string titleParam2 = null,
                                       string titleParam3 = null)
        {
            bson.SetElement(path + UI_TYPE_NAME + ".C", widgetName);                    
            bson.SetElement(path + UI_TYPE_VERSION + ".C", widgetVersion);              
            bson.SetElement(path + UI_PRIORITY + ".C", priority);                       
            // The order is stored as an Int32, so the reader gets the enum's position rather than
            // its name.
            bson.SetElement(path + UI_ORDER + ".C", (Int32)order);                      
            bson.SetElement(path + NAME + ".TT", titleId);
            // A null parameter writes no key, and each parameter keeps its own fixed slot. Passing
            // only titleParam1 writes TTP1 and leaves TTP0 absent.
            if (titleParam0 != null)
            {
                bson.SetElement(path + NAME + ".TTP0", titleParam0);
            }
            if (titleParam1 != null)
            {
                bson.SetElement(path + NAME + ".TTP1", titleParam1);
            }
            if (titleParam2 != null)
            {
                bson.SetElement(path + NAME + ".TTP2", titleParam2);
            }
            if (titleParam3 != null)
            {
                bson.SetElement(path + NAME + ".TTP3", titleParam3);
            }
        }

        /// <summary>
        /// Same header as SetUiWidget, but the title is written as constant text under ".Name.C"
        /// and there are no parameter keys.
        /// </summary>
        public static void SetUiWidgetWithConstandName(BsonParser.BsonDocument bson,
                                                       string path,
                                                       string widgetName,
                                                       Int32 widgetVersion,
                                                       Int32 priority,
                                                       GuiWidgetOrder order,
                                                       string title)
        {
            bson.SetElement(path + UI_TYPE_NAME + ".C", widgetName);
            bson.SetElement(path + UI_TYPE_VERSION + ".C", widgetVersion);
            bson.SetElement(path + UI_PRIORITY + ".C", priority);
            bson.SetElement(path + UI_ORDER + ".C", (Int32)order);
            bson.SetElement(path + NAME + ".C", title);
        }
        #endregion Fields
    }
}
