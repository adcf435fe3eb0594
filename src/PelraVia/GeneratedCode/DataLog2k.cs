namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DataLog2k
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
    [BlockType((ushort)BlockType.BLOCK_DATA_LOG2k)]
    public class DataLog2k : AbstractBlock, ByteSerializable {
        public DataLog2k() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this.Resolution = DataLogResolution.U8;
            this.Data = ArrayHelper.InitArray<byte>(2048);
            
        }
        
        public float Samplefreq { 
            get { return _SampleFreq; }
            set { _SampleFreq = value; } 
        }
        [IncludeInStream()]
        public float _SampleFreq;

        public uint Currtime { 
            get { return _CurrTime; }
            set { _CurrTime = value; } 
        }
        [IncludeInStream()]
        public uint _CurrTime;

        public uint Nofsamples { 
            get { return _NofSamples; }
            set { _NofSamples = value; } 
        }
        [IncludeInStream()]
        public uint _NofSamples;

        public float Scale { 
            get { return _Scale; }
            set { _Scale = value; } 
        }
        [IncludeInStream()]
        public float _Scale;

        public DataLogResolution Resolution { 
            get { return _Resolution; }
            set { _Resolution = value; } 
        }
        [IncludeInStream()]
        public DataLogResolution _Resolution;

        public byte[] Data { 
            get { return _Data; }
            set { _Data = value; } 
        }
        [IncludeInStream()]
        public byte[] _Data;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
    }
}
