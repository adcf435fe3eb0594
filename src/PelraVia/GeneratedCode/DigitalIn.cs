namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DigitalIn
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
    [BlockType((ushort)BlockType.BLOCK_DIGITAL_IN)]
    public class DigitalIn : AbstractBlock, ByteSerializable {
        public DigitalIn() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this._Polarity = ((short)(0));
            this.Debouncetimems = ((short)(0));
            this.Pintype = PinType.TACH;
            
        }
        
        [Description("lbl0Detectionofactivelow1detectionofactivehigh")]
        public bool Polarity { 
            get { return StandartConversion.Convert<bool>(_Polarity); }
            set { _Polarity = StandartConversion.Convert<short>(value); } 
        }
        [IncludeInStream()]
        public short _Polarity;

        public short Debouncetimems { 
            get { return _DebounceTimeMs; }
            set { _DebounceTimeMs = value; } 
        }
        [IncludeInStream()]
        public short _DebounceTimeMs;

        public PinType Pintype { 
            get { return _PinType; }
            set { _PinType = value; } 
        }
        [IncludeInStream()]
        public PinType _PinType;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
        public enum ValueIds : short {
            [Description("DIG_IN_VALUE_STATUS")]
            DIG_IN_VALUE_STATUS = 1,
            [Description("DIG_IN_VALUE_TACH_COUNTER")]
            DIG_IN_VALUE_TACH_COUNTER = 2,
            [Description("DIG_IN_VALUE_TACH_VALUE_US")]
            DIG_IN_VALUE_TACH_VALUE_US = 3,
        }
    }
}
