namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DataGaplessConfig
    // There are missing mark #CR#:CHECK# in include model
    using System;
    using System.Reflection;
    using DravaRia.AtgCommunication;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using Prism.Mvvm;
    using ByteSerializer;
    using System.Windows.Threading;
    using CommonDAVFramework;

    [I18NAttribute("PelraVia")]
    [BlockType((ushort)BlockType.BLOCK_GAPLESS_CONFIG)]
    public class DataGaplessConfig : AbstractBlock, ByteSerializable {
        public DataGaplessConfig() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
        }
        
        public byte Enabled { 
            get { return _Enabled; }
            set { _Enabled = value; } 
        }
        [IncludeInStream()]
        public byte _Enabled;

        public byte Reserved1 { 
            get { return _Reserved1; }
            set { _Reserved1 = value; } 
        }
        [IncludeInStream()]
        public byte _Reserved1;

        public ushort Reserved2 { 
            get { return _Reserved2; }
            set { _Reserved2 = value; } 
        }
        [IncludeInStream()]
        public ushort _Reserved2;

        public uint Gaplessfreq { 
            get { return _GaplessFreq; }
            set { _GaplessFreq = value; } 
        }
        [IncludeInStream()]
        public uint _GaplessFreq;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
    }
}
