/*
 * Holds a user name and password pair as a bindable, serialized element, with each string given a
 * StringLength of 20 in the stream. Both start null because initVars assigns nothing. Each setter
 * stores the string as given, without trimming or length checks, and then raises PropertyChanged.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    using Prism.Mvvm;
    
    
    /// <summary>
    /// UserNamePasswordConfig
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    public class UserNamePasswordConfig : BindableBase, ByteSerializer.ByteSerializable {
        /// <summary>
        /// The stream length of 20 is not enforced on assignment; the property accepts any string
        /// unchanged.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute(StringLength=20)]
        public string _UserName;
        
        [ByteSerializer.IncludeInStreamAttribute(StringLength=20)]
        public string _Password;
        
        public UserNamePasswordConfig() {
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
        
        [System.ComponentModel.Description("lblOpcusername")]
        public string Username {
            get {
                return this._UserName;
            }
            set {
                this._UserName = value;
                RaisePropertyChanged("Username");
            }
        }
        
        [System.ComponentModel.Description("lblOpcpassword")]
        public string Password {
            get {
                return this._Password;
            }
            set {
                this._Password = value;
                RaisePropertyChanged("Password");
            }
        }
    }
}

#pragma warning restore 1591
