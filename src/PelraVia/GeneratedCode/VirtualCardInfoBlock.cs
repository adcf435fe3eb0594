/*
 * Block record of type 0x0065 made of four 16-bit words: rack, slot, online state and a reserved
 * word, stored in that order. The properties pass values straight through without change
 * notification, even though Prism.Mvvm is imported. The constructor runs an empty default step and
 * then an optional public parameterless InitCustomCode method found by reflection.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using Prism.Mvvm;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using DravaRia.AtgCommunication;
    using System.Reflection;
    using CommonDAVFramework.Helper;

    [I18NAttribute("PelraVia")]
    [BlockType((uint)0x0065u)]
    public class VirtualCardInfoBlock : AbstractBlock, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public System.UInt16 _Rack;
        [IncludeInStream]
        public System.UInt16 _Slot;
        [IncludeInStream]
        public System.UInt16 _OnlineState;
        [IncludeInStream]
        public System.UInt16 _Reserved;
        // End members definition
        public VirtualCardInfoBlock()
        {
            // No member needs a start value, so all four words begin at zero.
            initVars();

        // Lets a partial or derived part of the type add setup without changing this constructor.
        // It runs only when a public method with this name exists.
        MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null)
            {
                 mi.Invoke(this, null);
            }
        }

        void initVars()
        {
        }

        protected void CheckMarks()
        {
        }
        
        // Start properties
        public ushort Rack
        {
            get => _Rack;
            set
            {
                _Rack = value;
            }
        }

        public ushort Slot
        {
            get => _Slot;
            set
            {
                _Slot = value;
            }
        }

        public ushort Onlinestate
        {
            get => _OnlineState;
            set
            {
                _OnlineState = value;
            }
        }

        public ushort Reserved
        {
            get => _Reserved;
            set
            {
                _Reserved = value;
            }
        }
        // End properties
    }
}
