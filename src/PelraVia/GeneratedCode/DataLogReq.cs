namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DataLogReq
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
    [BlockType((ushort)BlockType.BLOCK_DATALOG_REQ)]
    public class DataLogReq : AbstractBlock, ByteSerializable {
        public DataLogReq() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this.Datasource = new BlockAddress();
            this.Type = DataLogType.TACH;
            this.Mode = DataLogMode.SINGLE;
            this.Resolution = DataLogResolution.U8;
            
        }
        
        public BlockAddress Datasource { 
            get { return _DataSource; }
            set { _DataSource = value; } 
        }
        [IncludeInStream()]
        public BlockAddress _DataSource;

        public DataLogType Type { 
            get { return _Type; }
            set { _Type = value; } 
        }
        [IncludeInStream()]
        public DataLogType _Type;

        public DataLogMode Mode { 
            get { return _Mode; }
            set { _Mode = value; } 
        }
        [IncludeInStream()]
        public DataLogMode _Mode;

        public DataLogResolution Resolution { 
            get { return _Resolution; }
            set { _Resolution = value; } 
        }
        [IncludeInStream()]
        public DataLogResolution _Resolution;

        public uint Nofsamples { 
            get { return _NofSamples; }
            set { _NofSamples = value; } 
        }
        [IncludeInStream()]
        public uint _NofSamples;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
    }
}
