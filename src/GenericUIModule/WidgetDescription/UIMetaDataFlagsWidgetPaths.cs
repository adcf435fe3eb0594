/*
 * Supplies the key layout of a "Flags" widget. It has a head flag with a state, true and false
 * colours and an always-visible switch, plus named flags that each have a state, two colours and
 * their own UI order. SetUiWidget forwards all four optional title parameters to the shared header
 * writer.
 */
using System;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataFlagsWidgetPaths
    {
        #region Fields
        
        public const string UI_TYPE_NAME_FIELDS = "Flags";
        public const int UI_TYPE_VERSION_FIELDS = 1;

        public const string HEAD_FLAG_STATE = ".HeadFlag.State";
        public const string HEAD_FLAG_TRUE_COLOR = ".HeadFlag.TrueColor";
        public const string HEAD_FLAG_FALSE_COLOR = ".HeadFlag.FalseColor";
        public const string HEAD_FLAG_STATE_ALWAYS_VISIBLE = ".HeadFlag.StateAlwaysVisible";

        /// <summary>
        /// Each flag key nests n under ".Flags."; for example, n = "Run" gives
        /// ".Flags.Run.TrueColor". Unlike FlagsExt, colours here belong to the true and false
        /// states rather than to an icon index.
        /// </summary>
        public static string FLAG_NAME(string n) { return ".Flags." + n + ".Name"; }
        public static string FLAG_STATE(string n) { return ".Flags." + n + ".State"; }
        public static string FLAG_TRUE_COLOR(string n) { return ".Flags." + n + ".TrueColor"; }
        public static string FLAG_FALSE_COLOR(string n) { return ".Flags." + n + ".FalseColor"; }
        public static string FLAG_ORDER(string n) { return ".Flags." + n + ".UIOrder"; }

        /// <summary>
        /// Passing null for a title parameter leaves its ".TTP0" to ".TTP3" key unwritten.
        /// </summary>
        public static void SetUiWidget(BsonParser.BsonDocument bson,
                                       string path,
                                       Int32 priority,
                                       GuiWidgetOrder order,
                                       string titleId,
                                       string titleParam0 = null,
                                       string titleParam1 = null,
                                       string titleParam2 = null,
                                       string titleParam3 = null)
        {
            UIMetaDataBasicWidgetPaths.SetUiWidget(bson, path, UI_TYPE_NAME_FIELDS, UI_TYPE_VERSION_FIELDS, priority, order, titleId, titleParam0, titleParam1, titleParam2, titleParam3);
        }
        #endregion Fields
    }
}
