/*
 * Represents one user account record as block type 1423: login name, first and last name, role,
 * three flag bytes and a reserved area, all serialized. The login name has a StringLength of 32
 * with no encoding set, while first and last name are 32 with utf-8, so those two can carry
 * non-ASCII text. The three account flags are bytes in the stream but bools on the properties,
 * converted both ways by StandartConversion. Equality and hashing rest only on Loginname, so two
 * records with the same login compare equal whatever their other fields hold.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    
    
    /// <summary>
    /// UserStatus
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    [DravaRia.AtgCommunication.BlockTypeAttribute(1423)]
    public class UserStatus : DravaRia.AtgCommunication.AbstractBlock, ByteSerializer.ByteSerializable {
        [ByteSerializer.IncludeInStreamAttribute(StringLength=32)]
        public string _LoginName;
        
        [ByteSerializer.IncludeInStreamAttribute(StringLength=32, Encoding="utf-8")]
        public string _FirstName;
        
        [ByteSerializer.IncludeInStreamAttribute(StringLength=32, Encoding="utf-8")]
        public string _LastName;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public UserRoleType _Role;
        
        /// <summary>
        /// Each flag takes one byte, so code that reads the public fields directly sees the raw
        /// byte, not the bool the properties expose.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte _AccountEnabled;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte _AccountLocked;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte _ForcePasswordChange;
        
        /// <summary>
        /// The Reserved setter takes any array without a length check and raises notification like
        /// the other properties.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public byte[] _Reserved;
        
        public UserStatus() {
            this.initVars();
            System.Reflection.MethodInfo m = this.GetType().GetMethod("InitCustomCode", System.Type.EmptyTypes);
            if ((m != null)) {
                m.Invoke(this, null);
            }
        }
        
        /// <summary>
        /// New users default to the OBSERVER role, and the reserved area is always 12 bytes so the
        /// record size stays fixed.
        /// </summary>
        private void initVars() {
            this._Role = UserRoleType.OBSERVER;
            this._Reserved = CommonDAVFramework.Helper.ArrayHelper.InitArray<byte>(12);
        }
        
        protected void CheckMarks() {
        }
        
        [System.ComponentModel.Description("lblAsciiformat")]
        public string Loginname {
            get {
                return this._LoginName;
            }
            set {
                this._LoginName = value;
                this.RaisePropertyChanged(() => this.Loginname);
            }
        }
        
        [System.ComponentModel.Description("lblUtf8format")]
        public string Firstname {
            get {
                return this._FirstName;
            }
            set {
                this._FirstName = value;
                this.RaisePropertyChanged(() => this.Firstname);
            }
        }
        
        [System.ComponentModel.Description("lblUtf8format")]
        public string Lastname {
            get {
                return this._LastName;
            }
            set {
                this._LastName = value;
                this.RaisePropertyChanged(() => this.Lastname);
            }
        }
        
        public UserRoleType Role {
            get {
                return this._Role;
            }
            set {
                this._Role = value;
                this.RaisePropertyChanged(() => this.Role);
            }
        }
        
        [System.ComponentModel.Description("lbl0Foraccountisdisabledand1foraccountisenabled")]
        public bool Accountenabled {
            get {
                return CommonDAVFramework.Helper.StandartConversion.Convert<bool>(this._AccountEnabled);
            }
            set {
                // The bool becomes a byte through StandartConversion, so the stored byte is
                // whatever that helper yields for true or false.
                this._AccountEnabled = CommonDAVFramework.Helper.StandartConversion.Convert<byte>(value);
                this.RaisePropertyChanged(() => this.Accountenabled);
            }
        }
        
        [System.ComponentModel.Description("lbl0Foraccountisunlockedand1foraccountislocked")]
        public bool Accountlocked {
            get {
                return CommonDAVFramework.Helper.StandartConversion.Convert<bool>(this._AccountLocked);
            }
            set {
                this._AccountLocked = CommonDAVFramework.Helper.StandartConversion.Convert<byte>(value);
                this.RaisePropertyChanged(() => this.Accountlocked);
            }
        }
        
        [System.ComponentModel.Description("lbl0Fornopasswordchangeforcedand1forforcepasswordchange")]
        public bool Forcepasswordchange {
            get {
                return CommonDAVFramework.Helper.StandartConversion.Convert<bool>(this._ForcePasswordChange);
            }
            set {
                this._ForcePasswordChange = CommonDAVFramework.Helper.StandartConversion.Convert<byte>(value);
                this.RaisePropertyChanged(() => this.Forcepasswordchange);
            }
        }
        
        public byte[] Reserved {
            get {
                return this._Reserved;
            }
            set {
                this._Reserved = value;
                this.RaisePropertyChanged(() => this.Reserved);
            }
        }
        
        /// <summary>
        /// The as cast makes null and any non-UserStatus argument return false. Otherwise the
        /// strings compare with ordinal, case-sensitive ==, so "admin" and "Admin" differ, and two
        /// records whose login names are both null count as equal.
        /// </summary>
        public override bool Equals(object obj) {
            var other = obj as UserStatus;
            return ((other != null) && (other.Loginname == this.Loginname));
        }
        
        /// <summary>
        /// Uses the same key as Equals, and a null login gives 0, which matches the
        /// null-equals-null case. Because the hash changes with Loginname, keep that name fixed
        /// while the record is a key in a dictionary or hash set, or lookups will miss it.
        /// </summary>
        public override int GetHashCode() {
            return (this.Loginname == null) ? 0 : this.Loginname.GetHashCode();
        }
    }
}

#pragma warning restore 1591
