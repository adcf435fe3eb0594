/*
 * Builds the editor ribbon from MEF imports. Each class receives every exported item or group
 * paired with its IRibbonParent, keeps those whose ParentName equals one of the
 * EditorRibbonContext names, and orders them by Order. OpenRibbonGroup and SendRibbonGroup collect
 * items for the open and send groups. EditorRibbonTab collects the groups that name
 * RIBBON_EDITOR_TAB, which both group classes do in their export attributes.
 */
using CommonUIInterface.Ribbon;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace DeviceUtilityConfigureModule.Ribbon
{
    [RibbonExport(typeof(RibbonGroup), EditorRibbonContext.RIBBON_EDITOR_TAB, 20)]
    public class SendRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public SendRibbonGroup([Import]IEnumerable<System.Tuple<RibbonItem, IRibbonParent>> items)
          : base("DeviceUtilityConfigureModule", "lblCardActions")
        {
            // Items are added once, at construction. An export without a matching ParentName is
            // skipped, and entries with equal Order keep their import order because OrderBy is
            // stable.
            foreach (var item in items.Where(x => x.Item2.ParentName == EditorRibbonContext.RIBBON_SEND_GROUP).OrderBy(x => x.Item2.Order).Select(x => x.Item1))
            {
                RibbonItems.Add(item);
            }
        }
    }

    [RibbonExport(typeof(RibbonGroup), EditorRibbonContext.RIBBON_EDITOR_TAB, 10)]
    public class OpenRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public OpenRibbonGroup([Import] IEnumerable<System.Tuple<RibbonItem, IRibbonParent>> items)
          : base("DeviceUtilityConfigureModule", "lblNew")
        {
            foreach (var item in items.Where(x => x.Item2.ParentName == EditorRibbonContext.RIBBON_OPEN_GROUP).OrderBy(x => x.Item2.Order).Select(x => x.Item1))
            {
                RibbonItems.Add(item);
            }
        }
    }

    /// <summary>
    /// Parent names are compared by exact string equality, so changing a value here cuts every
    /// contributor off from its group or tab.
    /// </summary>
    public class EditorRibbonContext
    {
        public const string RIBBON_EDITOR_TAB = "EditorRibbonEditorTab";

        public const string RIBBON_OPEN_GROUP = "EditorRibbonOpenGroup";

        public const string RIBBON_SEND_GROUP = "EditorRibbonSendGroup";

        public const string RIBBON_SAVE_GROUP = "EditorRibbonSaveGroup";

        public const string RIBBON_DELETE_GROUP = "EditorRibbonDeleteGroup";

        public const string RIBBON_CLOSE_GROUP = "EditorRibbonCloseGroup";

        public const string RIBBON_ACTIONS_GROUP = "EditorRibbonActionsGroup";

        public const string RIBBON_HISTORY_DRAFTS_GROUP = "EditorRibbonHistoryDraftGroup";

        public const string RIBBON_HISTORY_TAB = "EditorRibbonHistoryTab";

        public const string RIBBON_NETWORK_GROUP = "EditorRibbonNetworkGroup";

        public const string RIBBON_REVIEW_GROUP = "EditorRibbonReviewGroup";

        public const string RIBBON_RELAY_VIEW_GROUP = "RibbonRelayViewGroup";
    }

    [RibbonExport(typeof(RibbonTab), "RibbonRoot", 0, Order = 20)]
    class EditorRibbonTab : I18nRibbonTab
    {
        [ImportingConstructor]
        public EditorRibbonTab([Import]IEnumerable<System.Tuple<RibbonGroup, IRibbonParent>> groups)
          : base("DeviceUtilityConfigureModule", "lblEditor")
        {
            // Imports come paired with their IRibbonParent, so the tab can filter by ParentName
            // without knowing the concrete group types.
            foreach (var group in groups.Where(x => x.Item2.ParentName == EditorRibbonContext.RIBBON_EDITOR_TAB).OrderBy(x => x.Item2.Order).Select(y => y.Item1))
            {
                RibbonGroups.Add(group);
            }
            RibbonContext = "editor";
        }
    }
}
