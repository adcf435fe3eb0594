namespace DeviceFunctionsModule.Views.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // The ribbon buttons take the names of its string keys (nameof); the texts themselves come from
    // the "DeviceFunctionsModule" i18n dictionary, so no .resx is shipped with it.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DeviceFunctionsModule.Views.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lblAddModbusConfigGroupRibbonBtn.
        /// </summary>
        internal static string lblAddModbusConfigGroupRibbonBtn {
            get {
                return ResourceManager.GetString("lblAddModbusConfigGroupRibbonBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lblDelMucGroup.
        /// </summary>
        internal static string lblDelMucGroup {
            get {
                return ResourceManager.GetString("lblDelMucGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lblEditModbusUserGroupTitle.
        /// </summary>
        internal static string lblEditModbusUserGroupTitle {
            get {
                return ResourceManager.GetString("lblEditModbusUserGroupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lblModbusUserConfigGroup.
        /// </summary>
        internal static string lblModbusUserConfigGroup {
            get {
                return ResourceManager.GetString("lblModbusUserConfigGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lblNew.
        /// </summary>
        internal static string lblNew {
            get {
                return ResourceManager.GetString("lblNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lblRemapCompleteRibbonBtn.
        /// </summary>
        internal static string lblRemapCompleteRibbonBtn {
            get {
                return ResourceManager.GetString("lblRemapCompleteRibbonBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lblRemoveSelectedMuces.
        /// </summary>
        internal static string lblRemoveSelectedMuces {
            get {
                return ResourceManager.GetString("lblRemoveSelectedMuces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lblShiftModbusGroup.
        /// </summary>
        internal static string lblShiftModbusGroup {
            get {
                return ResourceManager.GetString("lblShiftModbusGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lblView.
        /// </summary>
        internal static string lblView {
            get {
                return ResourceManager.GetString("lblView", resourceCulture);
            }
        }
    }
}
