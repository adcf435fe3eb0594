/*
 * Carries one thread record as block type 1109: a name serialized with a StringLength of 20, a
 * uint flag word and a float value. initVars sets nothing, so the name starts null and the numbers
 * start at 0 until they are assigned or deserialized. The properties are direct pass-throughs with
 * no change notification.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    
    
    /// <summary>
    /// ThreadInfo
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    [DravaRia.AtgCommunication.BlockTypeAttribute(1109)]
    public class ThreadInfo : DravaRia.AtgCommunication.AbstractBlock, ByteSerializer.ByteSerializable {
        /// <summary>
        /// StringLength fixes this field's size in the stream at 20; the Name setter neither trims
        /// nor checks longer strings.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute(StringLength=20)]
        public string _Name;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public uint _Flags;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public float _Value;
        
        public ThreadInfo() {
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
        
        public string Name {
            get {
                return this._Name;
            }
            set {
                this._Name = value;
            }
        }
        
        public uint Flags {
            get {
                return this._Flags;
            }
            set {
                this._Flags = value;
            }
        }
        
        public float Value {
            get {
                return this._Value;
            }
            set {
                this._Value = value;
            }
        }
    }
}

#pragma warning restore 1591
