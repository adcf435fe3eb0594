/*
 * Block record of type 0x04B1 holding a latest server time, a 16-bit status value and a reserved
 * word. The IncludeInStream fields are the stored layout, in declared order. The properties read
 * and write those fields directly, with no change notification. The constructor fills defaults
 * first, then calls a public parameterless InitCustomCode method if the runtime type has one.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using System.ComponentModel;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using DravaRia.AtgCommunication;
    using System.Reflection;
    using CommonDAVFramework.Helper;

    [I18NAttribute("PelraVia")]
    [BlockType((uint)0x04B1u)]
    public class SNTPStatus : AbstractBlock, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public global::PelraVia.GeneratedCode.Time _LatestServerTime;
        [IncludeInStream]
        public System.UInt16 _StatusFlags;
        [IncludeInStream]
        public System.UInt16 _Reserved;
        // End members definition
        public SNTPStatus()
        {
            // Runs before the hook so that the hook already sees a Time object in
            // _LatestServerTime.
            initVars();

        // GetMethod by name finds only public methods. If the name is overloaded it throws
        // AmbiguousMatchException, and the null argument list means a hook with parameters fails
        // when invoked.
        MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null)
            {
                 mi.Invoke(this, null);
            }
        }

        void initVars()
        {
            // The only member that needs an object. The two UInt16 fields start at zero.
            _LatestServerTime = new GeneratedCode.Time();
        }

        protected void CheckMarks()
        {
        }
        
        // Start properties
        public Time Latestservertime
        {
            get => _LatestServerTime;
            set
            {
                _LatestServerTime = value;
            }
        }

        public ushort Statusflags
        {
            get => _StatusFlags;
            set
            {
                _StatusFlags = value;
            }
        }

        [Description("lblForalignment")]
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
