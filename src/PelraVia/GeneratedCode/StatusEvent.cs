/*
 * Holds an event-list block made of an entry count, a reserved UInt16 and an array of EventEntry.
 * Each is a public IncludeInStream field behind a plain property. initVars sizes the array through
 * ArrayHelper with 32, before any InitCustomCode hook found on the runtime type runs.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using DravaRia.AtgCommunication;
    using ByteSerializer;

    [I18N("PelraVia")]
    [BlockType(56)]
    public class StatusEvent : AbstractBlock, ByteSerializable
    {    
        /// <summary>
        /// _NofEntries is stored separately from the array, and nothing here ties it to
        /// _Entries.Length. A count larger than the array can therefore be stored.
        /// </summary>
        [IncludeInStream]
        public UInt16 _NofEntries;
        [IncludeInStream]
        public UInt16 _Reserved;
        [IncludeInStream]
        public EventEntry[] _Entries;
        
        public StatusEvent()
        {
            initVars();
            MethodInfo mi = GetType().GetMethod("InitCustomCode",new Type[0]);
            if(mi != null)
            {
                mi.Invoke(this,null);
            }
        }
        
        private void initVars()
        { 
            _Entries = ArrayHelper.InitArray<EventEntry>(32);
        }
        
        protected void CheckMarks()
        {
        }
        
        
         public UInt16 Nofentries
        {
            set { this._NofEntries = value; }
            get { return this._NofEntries; }
        }
        
            [Description("lblForalignment")]
         public UInt16 Reserved
        {
            set { this._Reserved = value; }
            get { return this._Reserved; }
        }
        
         /// <summary>
         /// The setter replaces the array reference without checking its length or null. The size
         /// requested in initVars holds only until the array is replaced.
         /// </summary>
         public EventEntry[] Entries
        {
            set { this._Entries = value; }
            get { return this._Entries; }
        }
    }
}
