/*
 * Holds event-manager settings as a block tagged with block type 68, with three fields marked for
 * the byte serializer and plain properties over them. The constructor sets defaults in initVars
 * and then runs an optional InitCustomCode hook, so a new instance holds 40 entries, level ERROR
 * and 0 in Reserved unless the hook changes them. Setters store the value without raising change
 * notification.
 */
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using System;
using System.ComponentModel;
using System.Reflection;

namespace PelraVia.GeneratedCode
{
    [I18N("PelraVia")]
    [BlockType(68u)]
    public class EventManager : AbstractBlock, ByteSerializable
    {
        [IncludeInStream] public UInt32 _NofEntries;

        [IncludeInStream] public EventLevel _EventLevel;

        [IncludeInStream] public UInt16 _Reserved;

        public EventManager()
        {
            initVars();
            // Custom code
            MethodInfo InitCustomCode = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            // GetMethod looks for a public parameterless method named InitCustomCode on the
            // runtime type; when there is none the lookup gives null and the call is skipped.
            if (InitCustomCode != null)
            {
                InitCustomCode.Invoke(this, null);
            }
        }

        private void initVars()
        {
            _NofEntries = 40;
            _EventLevel = EventLevel.ERROR;
        }

        protected void CheckMarks()
        {
        }

        [Description("lblDefaultledpattern")]
        public UInt32 Nofentries
        {
            get { return (_NofEntries); }
            set { _NofEntries = value; }
        }

        public EventLevel Eventlevel
        {
            get { return (_EventLevel); }
            set { _EventLevel = value; }
        }

        [Description("lblForalignment")]
        public UInt16 Reserved
        {
            get { return (_Reserved); }
            set { _Reserved = value; }
        }
    }
}
