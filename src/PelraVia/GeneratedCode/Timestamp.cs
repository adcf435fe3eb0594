/*
 * Holds a point in time as a signed seconds count and a signed microseconds count, both serialized
 * as int, with change notification from BindableBase on every property set. The two fields are
 * independent. Setting Microseconds to 1500000 leaves Seconds untouched rather than carrying one
 * second over, and either field may be negative.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    using Prism.Mvvm;
    
    
    /// <summary>
    /// Timestamp
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    public class Timestamp : BindableBase, ByteSerializer.ByteSerializable {
        /// <summary>
        /// Both fields start at 0 because initVars assigns nothing.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _Seconds;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _MicroSeconds;
        
        public Timestamp() {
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
        
        public int Seconds {
            get {
                return this._Seconds;
            }
            set {
                this._Seconds = value;
                RaisePropertyChanged("Seconds");
            }
        }
        
        public int Microseconds {
            get {
                return this._MicroSeconds;
            }
            set {
                this._MicroSeconds = value;
                RaisePropertyChanged("Microseconds");
            }
        }
    }
}

#pragma warning restore 1591
