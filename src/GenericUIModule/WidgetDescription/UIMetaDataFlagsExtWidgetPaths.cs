/*
 * Supplies the key layout of a "FlagsExt" widget, whose flags each carry a name and an indexed
 * list of icon state and colour entries. It registers the widget's header through
 * UIMetaDataBasicWidgetPaths with version 1.
 */
using System;

namespace GenericUIModule.WidgetDescription
{
	public class UIMetaDataFlagsExtWidgetPaths
	{
		#region Fields

		public const string UI_TYPE_NAME_FIELDS = "FlagsExt";
		public const int UI_TYPE_VERSION_FIELDS = 1;

		public static string FLAG_NAME(string n) { return ".Flags." + n + ".Name"; }
		/// <summary>
		/// For n = "F" and i = 1 this gives ".Flags.F.Icon.1.State".
		/// </summary>
		public static string FLAG_STATE_DSRC(string n, Int32 i) { return ".Flags." + n + ".Icon." + i.ToString() + ".State"; }
		public static string FLAG_STATE_COLOR(string n, Int32 i) { return ".Flags." + n + ".Icon." + i.ToString() + ".Color"; }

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
