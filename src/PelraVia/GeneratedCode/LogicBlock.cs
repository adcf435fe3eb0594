/*
 * Describes one logic block, block type 42, as a byte-serializable AbstractBlock: 8 input
 * addresses, an inversion mask, the number of inputs in use, a numeric type, a tag and a reserved
 * word. The constructor sets defaults in initVars and then runs any public InitCustomCode found on
 * the runtime type. The properties only read and write the backing fields and raise no change
 * notifications.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System;
using System.ComponentModel;

namespace PelraVia.GeneratedCode
{
    [BlockType(42)]
    [I18N("PelraVia")]
    //--- DO NOT CHANGE ANY CODE BELOW BY HAND ------------
    // This code is generated. Any changes will get lost, when regenerating it!
    public class LogicBlock : AbstractBlock, ByteSerializable
    {
		[IncludeInStream]
        public BlockAddress[] _Input;
        [IncludeInStream]
        public uint _InversionMask;
        [IncludeInStream]
        public ushort _NofUsedInputs;
        [IncludeInStream]
        public ushort _Type;
        [IncludeInStream]
        public ushort _Tag;
        [IncludeInStream]
        public ushort _Reserved;
        public LogicBlock()
        {
            initVars();

            //call custom "InitCustomCode" function if it was added
            var InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[0]);
            if (InitCustomCode != null) InitCustomCode.Invoke(this, null);
        }
        
        private void initVars()
        {
            // Eight input slots are allocated whatever _NofUsedInputs holds, and that count starts
            // at 0. The class does not check that the count fits within the array.
            _Input = ArrayHelper.InitArray<BlockAddress>(8);
		}
        
        protected void CheckMarks() {
        }

            
        public BlockAddress[] Input
        {
            get { return _Input; }
            set { _Input = value; }
        }

        /// <summary>
        /// Inversionmask and Type are plain numbers whose meaning lives only in the Description
        /// keys, and this class checks neither value's range.
        /// </summary>
        [Description("lbl0Notinverted1invertedbitn1inputnfor0gtnlt4bitn1output1forn4")]
        public uint Inversionmask
        {
            get { return _InversionMask; }
            set { _InversionMask = value; }
        }

        public ushort Nofusedinputs
        {
            get { return _NofUsedInputs; }
            set { _NofUsedInputs = value; }
        }

        [Description("lbl0And1or")]
        public ushort Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        [Description("lblUsedbydeviceutilitytoidentifyfunctionofthisblock")]
        public ushort Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        public ushort Reserved
        {
            get { return _Reserved; }
            set { _Reserved = value; }
        }
        }

            
        //--- DO NOT CHANGE ANY CODE ABOVE THIS LINE ------------
}
