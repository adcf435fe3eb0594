/*
 * Block record of type 0x05A4 holding two byte flags, a 16-bit session timeout, a five-entry
 * UInt32 whitelist and four reserved bytes, stored in that order. The constructor allocates both
 * arrays before the optional InitCustomCode hook runs. Unlike the other AbstractBlock records, its
 * setters raise change notification, passing the property as a lambda expression rather than as a
 * name string.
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
    [BlockType((uint)0x05A4u)]
    public class WebServerCfg : AbstractBlock, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public System.Byte _Enabled;
        [IncludeInStream]
        public System.Byte _WhitelistActive;
        [IncludeInStream]
        public System.UInt16 _SessionTimeout;
        [IncludeInStream]
        public System.UInt32[] _Whitelist;
        [IncludeInStream]
        public byte[] _Reserved;
        // End members definition
        public WebServerCfg()
        {
            initVars();

        MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null)
            {
                 mi.Invoke(this, null);
            }
        }

        void initVars()
        {
            // Fixes the starting sizes at 5 whitelist entries and 4 reserved bytes. Assigning
            // Whitelist or Reserved replaces them with arrays of any length.
            _Whitelist = ArrayHelper.InitArray<System.UInt32>(5);
            _Reserved = ArrayHelper.InitArray<System.Byte>(4);
        }

        protected void CheckMarks()
        {
        }
        
        // Start properties
        public byte Enabled
        {
            get => _Enabled;
            set
            {
                _Enabled = value;
                // The expression form names the property Enabled for listeners. Renaming the
                // property keeps the notification correct, because the lambda is checked at
                // compile time.
                RaisePropertyChanged(() => Enabled);
            }
        }

        public byte Whitelistactive
        {
            get => _WhitelistActive;
            set
            {
                _WhitelistActive = value;
                RaisePropertyChanged(() => Whitelistactive);
            }
        }

        public ushort Sessiontimeout
        {
            get => _SessionTimeout;
            set
            {
                _SessionTimeout = value;
                RaisePropertyChanged(() => Sessiontimeout);
            }
        }

        public uint[] Whitelist
        {
            get => _Whitelist;
            set
            {
                _Whitelist = value;
                // Fires only when the whole array is replaced. Writing to an element of the
                // returned array raises no notification.
                RaisePropertyChanged(() => Whitelist);
            }
        }

        public byte[] Reserved
        {
            get => _Reserved;
            set
            {
                _Reserved = value;
                RaisePropertyChanged(() => Reserved);
            }
        }
        // End properties
    }
}
