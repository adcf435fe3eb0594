/*
 * Holds the settings of one block: two block addresses, a data source and a switch source, an int
 * named for inverting the switch source, and a float switch value. The four fields marked
 * IncludeInStream are the ones included in the stream. Each public property wraps one field and
 * raises a property-changed notification when set.
 */
namespace PelraVia.GeneratedCode {
    using DravaRia.AtgCommunication;
    using global::PelraVia;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using CommonUIInterface;
    using System;
    
    
    [I18NAttribute("PelraVia")]
    [BlockType(1422)]
    public class ValueSwitch : AbstractBlock, ByteSerializable {
        
        [IncludeInStream]
        public BlockAddress _DataSource;
        
        [IncludeInStream]
        public BlockAddress _SwitchSource;
        
        [IncludeInStream]
        public int _InvertSwitchSource;
        
        [IncludeInStream]
        public float _SwitchValue;
        
        public enum ValueIds : short {
            [System.ComponentModel.DescriptionAttribute("VALUE")]
            VALUE = 1,
        }
        
        public ValueSwitch() {
            this.initVars();
            // initVars runs first, so both addresses are already non-null when an optional public
            // parameterless InitCustomCode, found by reflection, is invoked on this instance. If
            // no such method exists, nothing more happens.
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            if ((mi != null)) {
                mi.Invoke(this, null);
            }
        }
        
        private void initVars() {
            // Creating fresh addresses keeps both getters from returning null until a setter
            // assigns null. The int and float fields keep their defaults of 0.
            this._DataSource = new BlockAddress();
            this._SwitchSource = new BlockAddress();
        }
        
        protected void CheckMarks() {
        }
        
        public BlockAddress Datasource {
            get {
                return this._DataSource;
            }
            set {
                this._DataSource = value;
                // The lambda names the property, so notifications report Datasource rather than
                // the backing field.
                this.RaisePropertyChanged(() => this.Datasource);
            }
        }
        
        public BlockAddress Switchsource {
            get {
                return this._SwitchSource;
            }
            set {
                this._SwitchSource = value;
                this.RaisePropertyChanged(() => this.Switchsource);
            }
        }
        
        public int Invertswitchsource {
            get {
                return this._InvertSwitchSource;
            }
            set {
                this._InvertSwitchSource = value;
                this.RaisePropertyChanged(() => this.Invertswitchsource);
            }
        }
        
        public float Switchvalue {
            get {
                return this._SwitchValue;
            }
            set {
                this._SwitchValue = value;
                this.RaisePropertyChanged(() => this.Switchvalue);
            }
        }
    }
}
