/*
 * Describes one trigger setting: which kind of trigger source to use, a value for that source and
 * a speed value, all serialized. PropertyChanged is raised after each property set. initVars sets
 * the defaults, source FIXTIME, speed 2950 and source value 0, before any InitCustomCode runs.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    using Prism.Mvvm;
    
    
    /// <summary>
    /// TriggerMode
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    public class TriggerMode : BindableBase, ByteSerializer.ByteSerializable {
        /// <summary>
        /// Typed as TriggerModeTypes; TriggerModeExt has the same layout but uses
        /// TriggerModeTypesExt here, so the two classes differ only in this enum type.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public TriggerModeTypes _TriggerSourceSelect;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _TriggerSourceValue;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _SpeedValue;
        
        public TriggerMode() {
            this.initVars();
            System.Reflection.MethodInfo m = this.GetType().GetMethod("InitCustomCode", System.Type.EmptyTypes);
            if ((m != null)) {
                m.Invoke(this, null);
            }
        }
        
        private void initVars() {
            this._TriggerSourceSelect = TriggerModeTypes.FIXTIME;
            this._SpeedValue = 2950;
        }
        
        protected void CheckMarks() {
        }
        
        public TriggerModeTypes Triggersourceselect {
            get {
                return this._TriggerSourceSelect;
            }
            set {
                this._TriggerSourceSelect = value;
                RaisePropertyChanged("Triggersourceselect");
            }
        }
        
        /// <summary>
        /// Stored independently of Triggersourceselect; changing one neither resets nor checks the
        /// other.
        /// </summary>
        public int Triggersourcevalue {
            get {
                return this._TriggerSourceValue;
            }
            set {
                this._TriggerSourceValue = value;
                RaisePropertyChanged("Triggersourcevalue");
            }
        }
        
        [System.ComponentModel.Description("lblSpeedvalueatwhichmodulestartsusingthistriggermode")]
        public int Speedvalue {
            get {
                return this._SpeedValue;
            }
            set {
                this._SpeedValue = value;
                RaisePropertyChanged("Speedvalue");
            }
        }
    }
}

#pragma warning restore 1591
