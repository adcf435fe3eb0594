using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Block type 1400; field order defines the stream layout.
    /// </summary>
    [BlockType(1400)]
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class LogEvt : AbstractBlock, ByteSerializable
    {
		[IncludeInStream]
        public ushort _NofDataSources;
        /// <summary>
        /// Kept in the stream so the following addresses stay at their expected offsets.
        /// </summary>
        [IncludeInStream]
        public ushort _Reserved;
        [IncludeInStream]
        public BlockAddress[] _DataSource;
        public LogEvt()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            // Sixteen source slots are always present; Nofdatasources gives how many are used.
            _DataSource = ArrayHelper.InitArray<BlockAddress>(16);
		}
        
        protected void CheckMarks() {
        }

            
        public ushort Nofdatasources
        {
            get { return _NofDataSources; }
            set { _NofDataSources = value; }
        }

        public ushort Reserved
        {
            get { return _Reserved; }
            set { _Reserved = value; }
        }

        public BlockAddress[] Datasource
        {
            get { return _DataSource; }
            set { _DataSource = value; }
        }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
