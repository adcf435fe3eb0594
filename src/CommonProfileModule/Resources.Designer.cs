// Added: the strongly-typed resource class of CommonProfileModule, absent from the source (its .resx is
// not shipped). The code names its keys only (nameof(...)); the texts come from the module's i18n
// dictionary under the same keys. Only the keys the code names are listed.
namespace CommonProfileModule {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CommonProfileModule.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string lblAlarmHysteresis {
            get {
                return ResourceManager.GetString("lblAlarmHysteresis", resourceCulture);
            }
        }
        
        internal static string lblAlertAlarm {
            get {
                return ResourceManager.GetString("lblAlertAlarm", resourceCulture);
            }
        }
        
        internal static string lblAlertAlarmMustBeGreaterThanDangerAlarm {
            get {
                return ResourceManager.GetString("lblAlertAlarmMustBeGreaterThanDangerAlarm", resourceCulture);
            }
        }
        
        internal static string lblDangerAlarm {
            get {
                return ResourceManager.GetString("lblDangerAlarm", resourceCulture);
            }
        }
        
        internal static string lblDangerAlarmMustBeGreaterThanAlertAlarm {
            get {
                return ResourceManager.GetString("lblDangerAlarmMustBeGreaterThanAlertAlarm", resourceCulture);
            }
        }
        
        internal static string lblDelay {
            get {
                return ResourceManager.GetString("lblDelay", resourceCulture);
            }
        }
        
        internal static string lblEnabled {
            get {
                return ResourceManager.GetString("lblEnabled", resourceCulture);
            }
        }
        
        internal static string lblEvaluation {
            get {
                return ResourceManager.GetString("lblEvaluation", resourceCulture);
            }
        }
        
        internal static string lblLatching {
            get {
                return ResourceManager.GetString("lblLatching", resourceCulture);
            }
        }
        
        internal static string lblLimitLevelMultiplier {
            get {
                return ResourceManager.GetString("lblLimitLevelMultiplier", resourceCulture);
            }
        }
        
        internal static string lblLimitSuppression {
            get {
                return ResourceManager.GetString("lblLimitSuppression", resourceCulture);
            }
        }
        
        internal static string lblLimitValueMonitoring {
            get {
                return ResourceManager.GetString("lblLimitValueMonitoring", resourceCulture);
            }
        }
        
        internal static string ttAlertAlarm {
            get {
                return ResourceManager.GetString("ttAlertAlarm", resourceCulture);
            }
        }
        
        internal static string ttDangerAlarm {
            get {
                return ResourceManager.GetString("ttDangerAlarm", resourceCulture);
            }
        }
        
        internal static string ttDigitalOutDelay {
            get {
                return ResourceManager.GetString("ttDigitalOutDelay", resourceCulture);
            }
        }
        
        internal static string ttEnabled {
            get {
                return ResourceManager.GetString("ttEnabled", resourceCulture);
            }
        }
        
        internal static string ttEvaluation {
            get {
                return ResourceManager.GetString("ttEvaluation", resourceCulture);
            }
        }
        
        internal static string ttHysteresis {
            get {
                return ResourceManager.GetString("ttHysteresis", resourceCulture);
            }
        }
        
        internal static string ttLatching {
            get {
                return ResourceManager.GetString("ttLatching", resourceCulture);
            }
        }
        
        internal static string ttLimitSuppression {
            get {
                return ResourceManager.GetString("ttLimitSuppression", resourceCulture);
            }
        }
        
        internal static string ttLimitlevelmultiplier {
            get {
                return ResourceManager.GetString("ttLimitlevelmultiplier", resourceCulture);
            }
        }
    }
}
