/*
 * Describes a test-value block tagged as type 11. It holds three block addresses, one for the data
 * source and one each for the activate and deactivate sources, plus a float test value and a
 * timeout, all written to the byte stream. The constructor gives every address a fresh
 * BlockAddress before any custom init runs, so a new block exposes no null address unless a caller
 * later assigns one. The properties are plain pass-throughs with no change notification, and
 * limits such as the timeout range exist only as attributes.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    
    
    /// <summary>
    /// TestValueManger
    /// TestValueActivate
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    [DravaRia.AtgCommunication.BlockTypeAttribute(11)]
    public class TestValueManager : DravaRia.AtgCommunication.AbstractBlock, ByteSerializer.ByteSerializable {
        [ByteSerializer.IncludeInStreamAttribute()]
        public DravaRia.AtgCommunication.BlockAddress _DataSource;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public DravaRia.AtgCommunication.BlockAddress _ActivateFctSource;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public DravaRia.AtgCommunication.BlockAddress _DeactivateFctSource;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public float _TestValue;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _Timeout;
        
        public TestValueManager() {
            this.initVars();
            // GetMethod with a name and EmptyTypes finds only a public method with no parameters;
            // if none exists the lookup returns null and construction ends quietly. Any exception
            // thrown inside the invoked method reaches the caller wrapped in
            // TargetInvocationException.
            System.Reflection.MethodInfo m = this.GetType().GetMethod("InitCustomCode", System.Type.EmptyTypes);
            if ((m != null)) {
                m.Invoke(this, null);
            }
        }
        
        /// <summary>
        /// Each address gets its own instance, so the three sources never share one object;
        /// _TestValue is left at its default of 0.
        /// </summary>
        private void initVars() {
            this._DataSource = new DravaRia.AtgCommunication.BlockAddress();
            this._ActivateFctSource = new DravaRia.AtgCommunication.BlockAddress();
            this._DeactivateFctSource = new DravaRia.AtgCommunication.BlockAddress();
            this._Timeout = 0;
        }
        
        protected void CheckMarks() {
        }
        
        public DravaRia.AtgCommunication.BlockAddress Datasource {
            get {
                return this._DataSource;
            }
            set {
                this._DataSource = value;
            }
        }
        
        [System.ComponentModel.Description("lblPointstodigitalinputorguicommandtoactivatethetestvalue")]
        public DravaRia.AtgCommunication.BlockAddress Activatefctsource {
            get {
                return this._ActivateFctSource;
            }
            set {
                this._ActivateFctSource = value;
            }
        }
        
        [System.ComponentModel.Description("lblPointstodigitalinputorguicommandtodeactivatethetestvalue")]
        public DravaRia.AtgCommunication.BlockAddress Deactivatefctsource {
            get {
                return this._DeactivateFctSource;
            }
            set {
                this._DeactivateFctSource = value;
            }
        }
        
        [System.ComponentModel.Description("lblThetestvalue")]
        public float Testvalue {
            get {
                return this._TestValue;
            }
            set {
                this._TestValue = value;
            }
        }
        
        /// <summary>
        /// The attribute declares a range of 0 to 3600, but the setter itself stores any int,
        /// negative values included.
        /// </summary>
        [System.ComponentModel.Description("lblTimelimitfortestvalueinseconds")]
        [CommonDAVFramework.Attributes.RangeValidatorAttribute(Min="0", Max="3600")]
        public int Timeout {
            get {
                return this._Timeout;
            }
            set {
                this._Timeout = value;
            }
        }
    }
}

#pragma warning restore 1591
