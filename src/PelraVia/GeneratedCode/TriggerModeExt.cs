/*
 * Same trigger setting as TriggerMode, but the source selector is a TriggerModeTypesExt value.
 * Selector, source value and speed value are serialized, and each property setter stores its value
 * and then raises PropertyChanged. initVars picks FIXTIME from the extended enum and a speed of
 * 2950, leaving the source value at 0. It does this before reflection runs any public
 * parameterless InitCustomCode.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    using Prism.Mvvm;
    
    
    /// <summary>
    /// TriggerModeExt
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    public class TriggerModeExt : BindableBase, ByteSerializer.ByteSerializable {
        /// <summary>
        /// Because this field's type differs from TriggerMode's, instances of the two classes are
        /// not interchangeable, even though all values and defaults line up.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public TriggerModeTypesExt _TriggerSourceSelect;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _TriggerSourceValue;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _SpeedValue;
        
        public TriggerModeExt() {
            this.initVars();
            System.Reflection.MethodInfo m = this.GetType().GetMethod("InitCustomCode", System.Type.EmptyTypes);
            if ((m != null)) {
                m.Invoke(this, null);
            }
        }
        
        private void initVars() {
            this._TriggerSourceSelect = TriggerModeTypesExt.FIXTIME;
            this._SpeedValue = 2950;
        }
        
        protected void CheckMarks() {
        }
        
        public TriggerModeTypesExt Triggersourceselect {
            get {
                return this._TriggerSourceSelect;
            }
            set {
                this._TriggerSourceSelect = value;
                RaisePropertyChanged("Triggersourceselect");
            }
        }
        
        public int Triggersourcevalue {
            get {
                return this._TriggerSourceValue;
            }
            set {
                this._TriggerSourceValue = value;
                // The string passed must equal the property name, or listeners bound to
                // Triggersourcevalue see no update.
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
