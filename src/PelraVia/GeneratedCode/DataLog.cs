namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DataLog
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
    [BlockType((ushort)BlockType.BLOCK_DATA_LOG)]
    public class DataLog : AbstractBlock, ByteSerializable {
        public DataLog() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this.Resolution = DataLogResolution.U8;
            this.Data = ArrayHelper.InitArray<byte>(8192);
            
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
        public double[] GetSample() {
            double[] result = null;
            switch (this.Resolution) {
                case DataLogResolution.U8:
                        result = new double[Math.Min(8192, this.Nofsamples)];
                        for(int i = 0; i < result.Length;++i) {
                            result[i] = this.Data[i] / (double) this.Scale;
                        }
                    break;
                case DataLogResolution.S8:
                        result = new double[Math.Min(8192, this.Nofsamples)];
                        for(int i = 0; i < result.Length;++i) {
                            result[i] = ((sbyte)this.Data[i]) / (double) this.Scale;
                        }
                    break;
                case DataLogResolution.U16:
                        result = new double[Math.Min(4096, this.Nofsamples)];
                        for(int i = 0; i < result.Length;++i) {
                            result[i] = BitConverter.ToUInt16(this.Data, i*2) / (double) this.Scale;
                        }
                    break;
                case DataLogResolution.S16:
                        result = new double[Math.Min(4096, this.Nofsamples)];
                        for(int i = 0; i < result.Length;++i) {
                            result[i] = BitConverter.ToInt16(this.Data, i*2) / (double) this.Scale;
                        }
                    break;
                case DataLogResolution.U32:
                        result = new double[Math.Min(2048, this.Nofsamples)];
                        for(int i = 0; i < result.Length;++i) {
                            result[i] = BitConverter.ToUInt32(this.Data, i*4) / (double) this.Scale;
                        }
                    break;
                case DataLogResolution.S32:
                        result = new double[Math.Min(2048, this.Nofsamples)];
                        for(int i = 0; i < result.Length;++i) {
                            result[i] = BitConverter.ToInt32(this.Data, i*4) / (double) this.Scale;
                        }
                    break;
                default:
                        result = new double[0];
                    break;
            }
            return result;
        }
    }
}
