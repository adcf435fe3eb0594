/*
 * Writes the common header that each widget description carries into a BsonParser document, and
 * holds the path suffixes and string values the widget-specific classes share. Every key is the
 * caller's widget path, then a suffix, then a final leaf such as ".C" or ".TT", so the path should
 * name the widget node without a trailing dot. The per-widget classes in this namespace delegate
 * to these two methods and supply their own type name and version.
 */
using System;

namespace GenericUIModule.WidgetDescription
{
    public class UIMetaDataBasicWidgetPaths
    {
        #region Fields
        /// <summary>
        /// Suffixes begin with a dot so they can be joined straight onto a widget path.
        /// </summary>
        public const string UI_TYPE_NAME = ".UIType.Name";
        public const string UI_TYPE_VERSION = ".UIType.Version";
        public const string UI_PRIORITY = ".UIPriority";
        public const string UI_ORDER = ".UIOrder";
        public const string NAME = ".Name";
        public const string VISIBLE = ".Visible";

        /// <summary>
        /// These are plain string values, not path suffixes, so they carry no leading dot.
        /// </summary>
        public const string GREEN = "Green";
        public const string YELLOW = "Yellow";
        public const string RED = "Red";
        public const string GRAY = "Gray";
        public const string BLUE = "Blue";

        public const string OK = "Ok";
        public const string CH_N_OK = "ChNotOk";
        public const string WARNING = "Warning";
        public const string DANGER = "Danger";

        /// <summary>
        /// Writes the type name, version, priority and order under ".C" leaves and the title id
        /// under ".TT". With path "W", the name goes to "W.UIType.Name.C" and the title to
        /// "W.Name.TT". Each title parameter is written to its own leaf, ".TTP0" to ".TTP3", only
        /// when it is non-null, so an omitted parameter leaves no key. The checks are independent,
        /// so param1 can be set while param0 stays null.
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
            // The enum is cast so that its underlying integer is stored rather than the member
            // name.
            bson.SetElement(path + UI_ORDER + ".C", (Int32)order);                      
            bson.SetElement(path + NAME + ".TT", titleId);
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
        /// Writes the same four header keys as SetUiWidget. The title is stored as literal text
        /// under ".Name.C" instead of as an id under ".Name.TT", and no title parameters are
        /// accepted.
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
