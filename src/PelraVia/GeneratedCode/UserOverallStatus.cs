/*
 * Summarizes the user list as block type 1424: a count of used entries, a reserved word, the
 * author and time of the last change, and an array of UserStatus records, all serialized. initVars
 * creates the Time and requests a 35-element array before custom init runs. Both are therefore
 * non-null on a new instance, while the author string starts null. Setters raise change
 * notification through the expression form of RaisePropertyChanged.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    
    
    /// <summary>
    /// UserOverallStatus
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    [DravaRia.AtgCommunication.BlockTypeAttribute(1424)]
    public class UserOverallStatus : DravaRia.AtgCommunication.AbstractBlock, ByteSerializer.ByteSerializable {
        /// <summary>
        /// Nothing ties this count to Items; setting it neither grows nor trims the array.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public ushort _UsedItems;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public ushort _Reserved;
        
        [ByteSerializer.IncludeInStreamAttribute(StringLength=32)]
        public string _LastChangeAuthor;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public Time _LastChangeTime;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public UserStatus[] _Items;
        
        public UserOverallStatus() {
            this.initVars();
            System.Reflection.MethodInfo m = this.GetType().GetMethod("InitCustomCode", System.Type.EmptyTypes);
            if ((m != null)) {
                m.Invoke(this, null);
            }
        }
        
        private void initVars() {
            this._LastChangeTime = new Time();
            this._Items = CommonDAVFramework.Helper.ArrayHelper.InitArray<UserStatus>(35);
        }
        
        protected void CheckMarks() {
        }
        
        [System.ComponentModel.Description("lblNumberofdefinedusers035")]
        public ushort Useditems {
            get {
                return this._UsedItems;
            }
            set {
                this._UsedItems = value;
                // The lambda passes the property itself instead of a string, so renaming Useditems
                // cannot leave a stale name behind.
                this.RaisePropertyChanged(() => this.Useditems);
            }
        }
        
        public ushort Reserved {
            get {
                return this._Reserved;
            }
            set {
                this._Reserved = value;
                this.RaisePropertyChanged(() => this.Reserved);
            }
        }
        
        [System.ComponentModel.Description("lblLoginnameofthelastuserthathaschangedanuser")]
        public string Lastchangeauthor {
            get {
                return this._LastChangeAuthor;
            }
            set {
                this._LastChangeAuthor = value;
                this.RaisePropertyChanged(() => this.Lastchangeauthor);
            }
        }
        
        [System.ComponentModel.Description("lblTimestampofthelastchangeofanuser")]
        public Time Lastchangetime {
            get {
                return this._LastChangeTime;
            }
            set {
                this._LastChangeTime = value;
                // Only replacing the whole Time object raises this notification; changes to its
                // fields raise PropertyChanged on that Time instance instead.
                this.RaisePropertyChanged(() => this.Lastchangetime);
            }
        }
        
        public UserStatus[] Items {
            get {
                return this._Items;
            }
            set {
                this._Items = value;
                // Likewise, assigning an element inside the array raises nothing here; only
                // assigning a new array does.
                this.RaisePropertyChanged(() => this.Items);
            }
        }
    }
}

#pragma warning restore 1591
