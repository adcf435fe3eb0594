/*
 * Integer twin of the test-value block, tagged as block type 81. It has the same three block
 * addresses and the same timeout, but the test value is an int instead of a float. Construction
 * fills the three addresses with separate BlockAddress instances and zeroes the timeout. It then
 * invokes a public parameterless InitCustomCode, if the runtime type has one, after those defaults
 * are in place. Setters store values as given and raise no notifications.
 */
#pragma warning disable 1591

namespace PelraVia.GeneratedCode {
    
    
    /// <summary>
    /// TestValueManger
    /// TestValueActivate
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
    [DravaRia.AtgCommunication.BlockTypeAttribute(81)]
    public class TestValueManagerInteger : DravaRia.AtgCommunication.AbstractBlock, ByteSerializer.ByteSerializable {
        [ByteSerializer.IncludeInStreamAttribute()]
        public DravaRia.AtgCommunication.BlockAddress _DataSource;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public DravaRia.AtgCommunication.BlockAddress _ActivateFctSource;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public DravaRia.AtgCommunication.BlockAddress _DeactivateFctSource;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _TestValue;
        
        [ByteSerializer.IncludeInStreamAttribute()]
        public int _Timeout;
        
        public TestValueManagerInteger() {
            this.initVars();
            // Reflection looks at this.GetType(), so a subclass's public InitCustomCode is found
            // too, and because it runs after initVars it can override the defaults.
            System.Reflection.MethodInfo m = this.GetType().GetMethod("InitCustomCode", System.Type.EmptyTypes);
            if ((m != null)) {
                m.Invoke(this, null);
            }
        }
        
        /// <summary>
        /// Fresh addresses here mean Datasource, Activatefctsource and Deactivatefctsource read
        /// non-null after construction; _TestValue keeps the int default of 0.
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
        
        /// <summary>
        /// Unlike TestValueManager.Testvalue this is an int, and that type is the only field-level
        /// difference between the two classes.
        /// </summary>
        [System.ComponentModel.Description("lblThetestvalue")]
        public int Testvalue {
            get {
                return this._TestValue;
            }
            set {
                this._TestValue = value;
            }
        }
        
        /// <summary>
        /// The RangeValidator bounds of 0 and 3600 are metadata only; the setter accepts any int.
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
