namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.Display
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
    [BlockType((ushort)BlockType.BLOCK_DISPLAY)]
    public class Display : AbstractBlock, ByteSerializable {
        public Display() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this.Ledout = ArrayHelper.InitArray<LEDOut>(3);
            
        }
        
        [Description("lblDefaultledpattern")]
        public ushort Defaultledpattern { 
            get { return _DefaultLedPattern; }
            set { _DefaultLedPattern = value; } 
        }
        [IncludeInStream()]
        public ushort _DefaultLedPattern;

        public ushort Reserved { 
            get { return _Reserved; }
            set { _Reserved = value; } 
        }
        [IncludeInStream()]
        public ushort _Reserved;

        [Description("lblLedswithpriority")]
        public LEDOut[] Ledout { 
            get { return _LEDOut; }
            set { _LEDOut = value; } 
        }
        [IncludeInStream()]
        public LEDOut[] _LEDOut;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
    }
}
