/*
 * Holds a calendar date and time split into separate serialized fields: a uint microsecond count,
 * single bytes for second, minute, hour, day and month, a reserved byte and a ushort year. It
 * derives from BindableBase, so each setter stores its value and then raises PropertyChanged under
 * the property's own name. No field is validated or kept consistent with another. Setting Month to
 * 13 or Day to 0 is stored as is, and Microsec is a full uint with no carry into Sec.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    using Prism.Mvvm;
    
    
    /// <summary>
    /// Time
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    public class Time : BindableBase, ByteSerializer.ByteSerializable {
        /// <summary>
        /// initVars sets nothing, so a new Time reads year 0, month 0, day 0 and all clock fields
        /// 0, which is not a valid calendar date.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public uint _MicroSec;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte _Sec;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte _Min;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte _Hour;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte _Day;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte _Month;
        
        /// <summary>
        /// Sits between Month and Year; it is exposed through the Reserved property like any other
        /// field and serialized with the rest.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte _Reserved;
        
        /// <summary>
        /// As a ushort the year covers 0 through 65535, while each byte field above covers 0
        /// through 255.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public ushort _Year;
        
        public Time() {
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
        
        public uint Microsec {
            get {
                return this._MicroSec;
            }
            set {
                this._MicroSec = value;
                RaisePropertyChanged("Microsec");
            }
        }
        
        public byte Sec {
            get {
                return this._Sec;
            }
            set {
                this._Sec = value;
                RaisePropertyChanged("Sec");
            }
        }
        
        public byte Min {
            get {
                return this._Min;
            }
            set {
                this._Min = value;
                RaisePropertyChanged("Min");
            }
        }
        
        public byte Hour {
            get {
                return this._Hour;
            }
            set {
                this._Hour = value;
                RaisePropertyChanged("Hour");
            }
        }
        
        public byte Day {
            get {
                return this._Day;
            }
            set {
                this._Day = value;
                RaisePropertyChanged("Day");
            }
        }
        
        public byte Month {
            get {
                return this._Month;
            }
            set {
                this._Month = value;
                RaisePropertyChanged("Month");
            }
        }
        
        public byte Reserved {
            get {
                return this._Reserved;
            }
            set {
                this._Reserved = value;
                RaisePropertyChanged("Reserved");
            }
        }
        
        public ushort Year {
            get {
                return this._Year;
            }
            set {
                this._Year = value;
                RaisePropertyChanged("Year");
            }
        }
    }
}

#pragma warning restore 1591
