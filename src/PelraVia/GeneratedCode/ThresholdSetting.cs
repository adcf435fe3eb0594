/*
 * Holds one set of threshold limits, lower and upper values with their hysteresis, as a bindable
 * element rather than a block. It derives from Prism's BindableBase and carries no BlockType, and
 * ThresholdValueBlock holds an array of them. Each setter stores the value and then raises
 * PropertyChanged with the property's name, so bound views update on every assignment, even when
 * the value is unchanged. Writing the public fields directly skips that notification.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    using Prism.Mvvm;
    
    
    /// <summary>
    /// ThresholdSetting
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    public class ThresholdSetting : BindableBase, ByteSerializer.ByteSerializable {
        /// <summary>
        /// All four limits start at 0; nothing here keeps the lower limit below the upper one or
        /// keeps the hysteresis values non-negative.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public float _LowerLimitValue;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public float _UpperLimitValue;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public float _LowerHysteresisValue;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public float _UpperHysteresisValue;
        
        public ThresholdSetting() {
            this.initVars();
            System.Reflection.MethodInfo m = this.GetType().GetMethod("InitCustomCode", System.Type.EmptyTypes);
            if ((m != null)) {
                m.Invoke(this, null);
            }
        }
        
        private void initVars() {
        }
        
        protected void CheckMarks() {
        }
        
        public float Lowerlimitvalue {
            get {
                return this._LowerLimitValue;
            }
            set {
                this._LowerLimitValue = value;
                // The string must match the property name exactly, or bindings will not pick up
                // the change.
                RaisePropertyChanged("Lowerlimitvalue");
            }
        }
        
        public float Upperlimitvalue {
            get {
                return this._UpperLimitValue;
            }
            set {
                this._UpperLimitValue = value;
                RaisePropertyChanged("Upperlimitvalue");
            }
        }
        
        public float Lowerhysteresisvalue {
            get {
                return this._LowerHysteresisValue;
            }
            set {
                this._LowerHysteresisValue = value;
                RaisePropertyChanged("Lowerhysteresisvalue");
            }
        }
        
        public float Upperhysteresisvalue {
            get {
                return this._UpperHysteresisValue;
            }
            set {
                this._UpperHysteresisValue = value;
                RaisePropertyChanged("Upperhysteresisvalue");
            }
        }
    }
}

#pragma warning restore 1591
