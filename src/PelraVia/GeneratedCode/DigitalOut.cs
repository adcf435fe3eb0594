namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DigitalOut
    // There are missing mark #CR#:CHECK# in include model
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using DravaRia.AtgCommunication;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using Prism.Mvvm;
    using ByteSerializer;
    using System.Windows.Threading;
    using CommonDAVFramework;

    [I18NAttribute("PelraVia")]
    [BlockType((ushort)BlockType.BLOCK_DIGITAL_OUT)]
    public class DigitalOut : AbstractBlock, ByteSerializable {
        public DigitalOut() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this.Datasource = new BlockAddress();
            this._EnableBypass = 0;
            this._EnableInvertOut = 0;
            this.Bypassfct = new BlockAddress();
            this.Invertoutfct = new BlockAddress();
            this.Circuitmode = CircuitMode.CLOSED;
            
        }
        
        [Description("lblNumbergrouptoaddressmeasurementblocksandfunctions")]
        public BlockAddress Datasource { 
            get { return _DataSource; }
            set { _DataSource = value; } 
        }
        [IncludeInStream()]
        public BlockAddress _DataSource;

        [Description("lbl0_Pro_1Foroffandon")]
        public bool Enablebypass { 
            get { return StandartConversion.Convert<bool>(_EnableBypass); }
            set { _EnableBypass = StandartConversion.Convert<ushort>(value); } 
        }
        [IncludeInStream()]
        public ushort _EnableBypass;

        [Description("lbl0_Pro_1Foroffandon")]
        public bool Enableinvertout { 
            get { return StandartConversion.Convert<bool>(_EnableInvertOut); }
            set { _EnableInvertOut = StandartConversion.Convert<ushort>(value); } 
        }
        [IncludeInStream()]
        public ushort _EnableInvertOut;

        [Description("lblFunctionpointerforbypass")]
        public BlockAddress Bypassfct { 
            get { return _BypassFct; }
            set { _BypassFct = value; } 
        }
        [IncludeInStream()]
        public BlockAddress _BypassFct;

        [Description("lblFunctionpointerforoutputinvert")]
        public BlockAddress Invertoutfct { 
            get { return _InvertOutFct; }
            set { _InvertOutFct = value; } 
        }
        [IncludeInStream()]
        public BlockAddress _InvertOutFct;

        [Description("lbl0Ruhestrombetrieb1arbeitsstrombetrieb")]
        public CircuitMode Circuitmode { 
            get { return _CircuitMode; }
            set { _CircuitMode = value; } 
        }
        [IncludeInStream()]
        public CircuitMode _CircuitMode;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
    }
}
