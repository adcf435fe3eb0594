/*
 * Holds one tach-input block: a single float that the byte serializer carries, exposed as a
 * read-write property, plus a ValueIds enum numbering the values the block defines. Construction
 * runs initVars first and then, through reflection, any public parameterless InitCustomCode method
 * on the runtime type, so such code already sees the field defaults.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    
    
    /// <summary>
    /// TachIn
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    [DravaRia.AtgCommunication.BlockTypeAttribute(41)]
    public class TachIn : DravaRia.AtgCommunication.AbstractBlock, ByteSerializer.ByteSerializable {
        /// <summary>
        /// Starts at 0 because initVars sets nothing; the property only wraps this field and raises
        /// no change notification.
        /// </summary>
        [ByteSerializer.IncludeInStreamAttribute()]
        public float _SimulationTachFreq;
        
        /// <summary>
        /// Backed by short, and numbering starts at 1, so a value of 0 matches no member.
        /// </summary>
        public enum ValueIds : short {
            
            [System.ComponentModel.Description("TACH_IN_SPEED")]
            TACH_IN_SPEED = 1,
            
            [System.ComponentModel.Description("TACH_IS_TRIGGER")]
            TACH_IS_TRIGGER = 2,
        }
        
        public TachIn() {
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
        
        [System.ComponentModel.Description("lblSimulatedtachfrequencyif0001thendisabledmaxvalue2000hz")]
        public float Simulationtachfreq {
            get {
                return this._SimulationTachFreq;
            }
            set {
                this._SimulationTachFreq = value;
            }
        }
    }
}

#pragma warning restore 1591
