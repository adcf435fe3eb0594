namespace PelraVia.GeneratedCode {
    // C# Code for BLOCK.DeltaValueDetectionBlock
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
    [BlockType((ushort)BlockType.BLOCK_DELTA_VALUE_DETECTION)]
    public class DeltaValueDetectionBlock : AbstractBlock, ByteSerializable {
        public DeltaValueDetectionBlock() {
            this.initVars();
            var mi = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (mi != null)
                mi.Invoke(this, null);
        }
        private void initVars() {
            this.Datasource = new BlockAddress();
            
        }
        
        [Description("lblInputegspeed")]
        public BlockAddress Datasource { 
            get { return _DataSource; }
            set { _DataSource = value; } 
        }
        [IncludeInStream()]
        public BlockAddress _DataSource;

        public int Deltavaluepositive { 
            get { return _DeltaValuePositive; }
            set { _DeltaValuePositive = value; } 
        }
        [IncludeInStream()]
        public int _DeltaValuePositive;

        public int Deltavaluenegative { 
            get { return _DeltaValueNegative; }
            set { _DeltaValueNegative = value; } 
        }
        [IncludeInStream()]
        public int _DeltaValueNegative;

        public int Mintriggerrange { 
            get { return _MinTriggerRange; }
            set { _MinTriggerRange = value; } 
        }
        [IncludeInStream()]
        public int _MinTriggerRange;

        public int Maxtriggerrange { 
            get { return _MaxTriggerRange; }
            set { _MaxTriggerRange = value; } 
        }
        [IncludeInStream()]
        public int _MaxTriggerRange;

        #if CHECK
        protected void CheckMarks() {
        }
        #else
        protected void CheckMarks() {}
        #endif
    }
}
