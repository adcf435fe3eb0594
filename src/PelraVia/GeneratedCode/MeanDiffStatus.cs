using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Block type 1414; status written by the device for a MeanDiff block, fields in stream order.
    /// </summary>
    [BlockType(1414)]
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class MeanDiffStatus : AbstractBlock, ByteSerializable
    {
		/// <summary>
		/// Average and Difference are floats; WorstChannel and ChannelOk follow as ushorts.
		/// </summary>
		[IncludeInStream]
        public float _Average;
        [IncludeInStream]
        public float _Difference;
        [IncludeInStream]
        public ushort _WorstChannel;
        [IncludeInStream]
        public ushort _ChannelOk;
        public MeanDiffStatus()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        /// <summary>
        /// No defaults; all values start at 0 until read from the device.
        /// </summary>
        private void initVars()
        {
		}
        
        protected void CheckMarks() {
        }

            
        public float Average
        {
            get { return _Average; }
            set { _Average = value; }
        }

        public float Difference
        {
            get { return _Difference; }
            set { _Difference = value; }
        }

        public ushort Worstchannel
        {
            get { return _WorstChannel; }
            set { _WorstChannel = value; }
        }

        public ushort Channelok
        {
            get { return _ChannelOk; }
            set { _ChannelOk = value; }
        }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
