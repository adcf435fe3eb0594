namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.EventEntry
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
    public class EventEntry : BindableBase, ByteSerializable {
        public EventEntry() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this._Timestamp = new Timestamp();
            this._EventType = EventLevel.DEBUG;
            
        }
        
        [Description("lblTimeinsince01011970")]
        public Timestamp Timestamp { 
            get { return _Timestamp; }
            set { _Timestamp = value; RaisePropertyChanged("Timestamp"); } 
        }
        [IncludeInStream()]
        public Timestamp _Timestamp;

        [Description("lbl0Debug1info2warning3error4fatal")]
        public EventLevel Eventtype { 
            get { return _EventType; }
            set { _EventType = value; RaisePropertyChanged("Eventtype"); } 
        }
        [IncludeInStream()]
        public EventLevel _EventType;

        [Description("lblDetailedeventid")]
        public ushort Eventid { 
            get { return _EventId; }
            set { _EventId = value; RaisePropertyChanged("Eventid"); } 
        }
        [IncludeInStream()]
        public ushort _EventId;

        public byte Componentid { 
            get { return _ComponentId; }
            set { _ComponentId = value; RaisePropertyChanged("Componentid"); } 
        }
        [IncludeInStream()]
        public byte _ComponentId;

        public byte Componentindex { 
            get { return _ComponentIndex; }
            set { _ComponentIndex = value; RaisePropertyChanged("Componentindex"); } 
        }
        [IncludeInStream()]
        public byte _ComponentIndex;

        [Description("lblNumberofoccurrederrorsalarmswarningssince")]
        public ushort Errorcounter { 
            get { return _ErrorCounter; }
            set { _ErrorCounter = value; RaisePropertyChanged("Errorcounter"); } 
        }
        [IncludeInStream()]
        public ushort _ErrorCounter;

        [Description("lblCanbeusedforlinenumberfileargumentetc")]
        public uint Parameter { 
            get { return _Parameter; }
            set { _Parameter = value; RaisePropertyChanged("Parameter"); } 
        }
        [IncludeInStream()]
        public uint _Parameter;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
    }
}
