/*
 * Holds string constants naming the ribbon root, root tabs, groups and the default context;
 * RibbonTab and RibbonApplicationMenuItem start with RIBBON_DEFAULT_CONTEXT.
 */
namespace CommonUIInterface.Ribbon
{
    /// <summary>
    /// The identity of each entry is its string value, so renaming a constant is harmless but
    /// changing its text changes what it refers to.
    /// </summary>
    public class RibbonIDs
    {
        // Menü-Root (Hierfür müssen keine Objekte verwendet werden)
        public const string RIBBON_ROOT = "RibbonRoot";

        // RibbonRootTabs
        public const string RIBBON_HOME_TAB = "RibbonHomeTab"; 
        public const string RIBBON_ADVANCED_TAB = "RibbonAdvancedTab";
	
        // RibbonGroups

        // - Homegroups
        public const string RIBBON_NETWORK_GROUP = "RibbonNetworkGroup";
        /// <summary>
        /// Home groups; their values follow the "Ribbon...Group" pattern, but other groups below
        /// use different prefixes, suffixes and casing, so refer to the constant rather than
        /// retyping the text.
        /// </summary>
        public const string RIBBON_NEW_GROUP = "RibbonNewGroup";
        public const string RIBBON_HOST_GROUP = "RibbonHostGroup";
        public const string RIBBON_CONNECTION_GROUP = "RibbonConnectionGroup";
        
        public const string RIBBON_DELETE_GROUP = "RibbonDeleteGroup";
        public const string RIBBON_CLIPBOARD_GROUP = "RibbonClipboardGroup";
        public const string RIBBON_RELOAD_GROUP = "RibbonRealoadGroup";
        public const string RIBBON_EDIT_GROUP = "RibbonEditGroup";

        public const string RIBBON_REPORT_GROUP = "RibbonReportGroup";
        public const string RIBBON_LANGUAGE_GROUP = "RibbonLanguageGroup";

        // - DeveloperGroups
        public const string RIBBON_DEVELOPER_GROUP = "RibbonDeveloperGROUP";
        /// <summary>
        /// The developer IDs end in upper-case "GROUP", unlike the home IDs.
        /// </summary>
        public const string RIBBON_DEVELOPER_CONFIG_GROUP = "RibbonDeveloperConfigGROUP";
        public const string RIBBON_VIEW_GROUP = "RibbonViewGroup";
        public const string RIBBON_ORGANIZE_GROUP = "OrganizeRibbonGroup";
        public const string RIBBON_ACTION_GROUP = "ActionRibbonGroup";
        public const string RIBBON_REVIEW_GROUP = "ReviewRibbonGroup";
        public const string RIBBON_PATCH_CONFIG_GROUP = "RibbonPatchConfigGroup";
        public const string RIBBON_USER_GROUP = "UserRibbonGroup";



        // RibbonContext
        public const string RIBBON_DEFAULT_CONTEXT = "RibbonDefaultContext";
    }
}
