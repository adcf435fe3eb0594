namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DCR_Info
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
    public class DCR_Info : BindableBase, ByteSerializable {
        public DCR_Info() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this._State = SnapshotState.WAITING;
            
        }
        
        public byte Enabled { 
            get { return _Enabled; }
            set { _Enabled = value; RaisePropertyChanged("Enabled"); } 
        }
        [IncludeInStream()]
        public byte _Enabled;

        public SnapshotState State { 
            get { return _State; }
            set { _State = value; RaisePropertyChanged("State"); } 
        }
        [IncludeInStream()]
        public SnapshotState _State;

        public ushort Option1 { 
            get { return _Option1; }
            set { _Option1 = value; RaisePropertyChanged("Option1"); } 
        }
        [IncludeInStream()]
        public ushort _Option1;

        public uint Samplerate { 
            get { return _SampleRate; }
            set { _SampleRate = value; RaisePropertyChanged("Samplerate"); } 
        }
        [IncludeInStream()]
        public uint _SampleRate;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
    }
}
