/*
 * Block record of type 0x044B holding two byte-sized card readings, a 16-bit card error value and
 * two 32-bit values named Test1 and Test2, stored in that order. The constructor has no defaults
 * to set and then runs an optional public parameterless InitCustomCode method found by reflection.
 * The properties read and write the fields directly without change notification.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using DravaRia.AtgCommunication;
    using System.Reflection;
    using CommonDAVFramework.Helper;

    [I18NAttribute("PelraVia")]
    [BlockType((uint)0x044Bu)]
    public class WendyStatus : AbstractBlock, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public System.Byte _SDCardDetected;
        [IncludeInStream]
        public System.Byte _SDCardUsedSpace;
        [IncludeInStream]
        public System.UInt16 _SDCardError;
        [IncludeInStream]
        public System.UInt32 _Test1;
        [IncludeInStream]
        public System.UInt32 _Test2;
        // End members definition
        public WendyStatus()
        {
            // Does nothing, so every field starts at zero before the hook runs.
            initVars();

        // If the runtime type has no public method with this name, GetMethod returns null and
        // construction finishes without calling anything.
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
        public byte Sdcarddetected
        {
            get => _SDCardDetected;
            set
            {
                // No range check, so any byte value is stored as given.
                _SDCardDetected = value;
            }
        }

        public byte Sdcardusedspace
        {
            get => _SDCardUsedSpace;
            set
            {
                _SDCardUsedSpace = value;
            }
        }

        public ushort Sdcarderror
        {
            get => _SDCardError;
            set
            {
                _SDCardError = value;
            }
        }

        public uint Test1
        {
            get => _Test1;
            set
            {
                // Test1 and Test2 are ordinary stored fields, written out like the others.
                _Test1 = value;
            }
        }

        public uint Test2
        {
            get => _Test2;
            set
            {
                _Test2 = value;
            }
        }
        // End properties
    }
}
