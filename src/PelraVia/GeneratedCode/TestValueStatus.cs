/*
 * Reports the state of a test value as block type 80: an active flag, a value-type code and two
 * value slots, one float and one int32, all serialized. The Active property presents its uint
 * field as a bool, while the other properties are direct pass-throughs. Nothing in this class
 * links Valuetype to which value slot is filled; both slots are stored and serialized regardless.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    
    
    /// <summary>
    /// TestValueStatus
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    [DravaRia.AtgCommunication.BlockTypeAttribute(80)]
    public class TestValueStatus : DravaRia.AtgCommunication.AbstractBlock, ByteSerializer.ByteSerializable {
        /// <summary>
        /// Kept as uint in the stream even though Active exposes a bool; initVars sets it to 0
        /// explicitly.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public uint _Active;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public uint _ValueType;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public float _ValueFloat;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _ValueInt32;
        
        public TestValueStatus() {
            this.initVars();
            System.Reflection.MethodInfo m = this.GetType().GetMethod("InitCustomCode", System.Type.EmptyTypes);
            if ((m != null)) {
                m.Invoke(this, null);
            }
        }
        
        private void initVars() {
            this._Active = 0;
        }
        
        protected void CheckMarks() {
        }
        
        /// <summary>
        /// Both directions go through StandartConversion, so the uint field, and therefore the
        /// stream, holds whatever that helper yields for the bool; the 0 to 1 range is attribute
        /// metadata, not checked by the setter.
        /// </summary>
        [System.ComponentModel.Description("lblTestvalueactive")]
        [CommonDAVFramework.Attributes.RangeValidatorAttribute(Min="0", Max="1")]
        public bool Active {
            get {
                return CommonDAVFramework.Helper.StandartConversion.Convert<bool>(this._Active);
            }
            set {
                this._Active = CommonDAVFramework.Helper.StandartConversion.Convert<uint>(value);
            }
        }
        
        /// <summary>
        /// A plain uint with no range check, carried alongside both value slots whatever its value.
        /// </summary>
        [System.ComponentModel.Description("lbl0Float1int32")]
        public uint Valuetype {
            get {
                return this._ValueType;
            }
            set {
                this._ValueType = value;
            }
        }
        
        [System.ComponentModel.Description("lblContainstherealfloatvalueifactive0ortheconfiguredtestvalueifactive1")]
        public float Valuefloat {
            get {
                return this._ValueFloat;
            }
            set {
                this._ValueFloat = value;
            }
        }
        
        [System.ComponentModel.Description("lblContainstherealint32valueifactive0ortheconfiguredtestvalueifactive1")]
        public int Valueint32 {
            get {
                return this._ValueInt32;
            }
            set {
                this._ValueInt32 = value;
            }
        }
    }
}

#pragma warning restore 1591
