using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Block type 1104; holds 32 ushort status words, one array on the stream.
    /// </summary>
    [BlockType(1104)]
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class LogicBlockStatus : AbstractBlock, ByteSerializable
    {
		[IncludeInStream]
        public ushort[] _Status;
        public LogicBlockStatus()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            // Thirty-two entries are always allocated so the serialized length stays fixed.
            _Status = ArrayHelper.InitArray<ushort>(32);
		}
        
        protected void CheckMarks() {
        }

            
        public ushort[] Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
