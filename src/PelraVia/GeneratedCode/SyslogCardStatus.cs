/*
 * Defines six data blocks, each an AbstractBlock tagged with a BlockType number whose public
 * fields carry the IncludeInStream mark and are wrapped by properties. Five hold syslog settings
 * and status, and SystemInfo holds a system id and a master flag. Every constructor runs in the
 * same order. initVars first requests the fixed-size arrays, and only then does reflection look up
 * and run a public InitCustomCode on the runtime type, so that custom code finds the arrays
 * already in place. The syslog blocks raise change notifications from their setters, while
 * SystemInfo's setters only write the field.
 */
using System;
using System.ComponentModel;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System.Windows;
using Prism.Commands;
using Prism.Regions;
using DravaRia;
using DravaRia.AtgCommunication;


namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// SyslogSystemStatus below has the same fields in the same order. It differs only in its
    /// BlockType (1437 against 1436 here) and in its label key.
    /// </summary>
    [I18N("PelraVia")]
	[BlockType(1436)]
    public class SyslogCardStatus : AbstractBlock, ByteSerializable {

        /// <summary>
        /// Writing this public field directly bypasses the States setter and so raises no change
        /// notification.
        /// </summary>
        [IncludeInStream()]
        public Byte _States;

        /// <summary>
        /// With the 3 bytes requested in initVars, this block holds 1 + 3 = 4 bytes of field data.
        /// </summary>
        [IncludeInStream()]
        public byte[] _Reserved;

		#region Constructors (1) 

        public SyslogCardStatus() {
            // This runs before the InitCustomCode lookup, so custom code finds _Reserved allocated
            // rather than null.
            initVars();

            // call InitCustomCode if available
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            // GetMethod(string) sees only public methods, but GetType() is the runtime type, so a
            // subclass's public InitCustomCode is found as well. Invoke passes null arguments, so
            // the method must take no parameters. Several public overloads of that name make
            // GetMethod throw AmbiguousMatchException, and an exception inside the method reaches
            // the caller wrapped in TargetInvocationException.
            if (mi != null) {
                mi.Invoke(this, null);
            }
        }

		#endregion Constructors 

		#region Private Methods (2) 

        private void initVars() {
            // Until this assignment runs, _Reserved is null.
            _Reserved = ArrayHelper.InitArray<byte>(3);
        }

        protected void CheckMarks() {}

		#endregion Private Methods 

        #region Member Access

        [Description("lblBit0enabled_Pro_Disabledbit1syslogcardstate1ok0notok")]
		public Byte States {
            get {return (Byte)_States; }
            // The field is written before RaisePropertyChanged, so a handler that reads States
            // sees the new value. The setter has no equality check, so assigning the current value
            // still notifies.
            set {
                _States = (Byte)value;
                RaisePropertyChanged(() => States);
            }
        }

        public byte[] Reserved {
            get {return (byte[])_Reserved; }
            set {
                // The setter keeps the caller's array itself, not a copy, so later writes to that
                // array show through this block without a notification. An array of another length
                // also changes the 4-byte field data that initVars set up.
                _Reserved = (byte[])value;
                RaisePropertyChanged(() => Reserved);
            }
        }

		#endregion
    }

    [I18N("PelraVia")]
	[BlockType(1428)]
    public class SyslogCfg : AbstractBlock, ByteSerializable {

        /// <summary>
        /// The four fields hold 1 + 1 + 2 + 4 = 8 bytes of field data. With no arrays, initVars has
        /// nothing to allocate.
        /// </summary>
        [IncludeInStream()]
        public Byte _Enabled;

        [IncludeInStream()]
        public Byte _Reserved;

        [IncludeInStream()]
        public UInt16 _Port;

        [IncludeInStream()]
        public UInt32 _IPAddress;

		#region Constructors (1) 

        public SyslogCfg() {
            initVars();

            // call InitCustomCode if available
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null) {
                mi.Invoke(this, null);
            }
        }

		#endregion Constructors 

		#region Private Methods (2) 

        private void initVars() {}

        protected void CheckMarks() {}

		#endregion Private Methods 

        #region Member Access

        [Description("lbl1Sendauditlogentrytosyslogserver0disabled")]
		public Boolean Enabled {
            // The stored Byte is exposed as a Boolean through StandartConversion in both
            // directions, so Enabled depends entirely on that helper's Byte-to-Boolean mapping.
            get {return (Boolean)StandartConversion.Convert<Boolean>(_Enabled); }
            set {
                _Enabled = (Byte)StandartConversion.Convert<Byte>(value);
                RaisePropertyChanged(() => Enabled);
            }
        }

        public Byte Reserved {
            get {return (Byte)_Reserved; }
            set {
                _Reserved = (Byte)value;
                RaisePropertyChanged(() => Reserved);
            }
        }

        [Description("lblPortofsyslogserver")]
		public UInt16 Port {
            get {return (UInt16)_Port; }
            set {
                _Port = (UInt16)value;
                RaisePropertyChanged(() => Port);
            }
        }

        /// <summary>
        /// The property is spelled Ipaddress while the field is _IPAddress. The notification
        /// carries the property name, so bindings must use the Ipaddress spelling.
        /// </summary>
        [Description("lblIpofsyslogserver")]
		public UInt32 Ipaddress {
            get {return (UInt32)_IPAddress; }
            set {
                _IPAddress = (UInt32)value;
                RaisePropertyChanged(() => Ipaddress);
            }
        }

		#endregion
    }

    /// <summary>
    /// This class has the same shape as SyslogFlashSystemStatus below. The two differ in BlockType
    /// (1438 against 1439) and in the label key on the status property.
    /// </summary>
    [I18N("PelraVia")]
	[BlockType(1438)]
    public class SyslogFlashCardStatus : AbstractBlock, ByteSerializable {

        [IncludeInStream()]
        public Byte _FlashStorageWorkingStatus;

        [IncludeInStream()]
        public byte[] _Reserved;

		#region Constructors (1) 

        public SyslogFlashCardStatus() {
            initVars();

            // call InitCustomCode if available
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null) {
                mi.Invoke(this, null);
            }
        }

		#endregion Constructors 

		#region Private Methods (2) 

        private void initVars() {
            _Reserved = ArrayHelper.InitArray<byte>(3);
        }

        protected void CheckMarks() {}

		#endregion Private Methods 

        #region Member Access

        [Description("lblBit0enabled_Pro_Disabledbit1syslogflashcardstate1ok0notok")]
		public Byte Flashstorageworkingstatus {
            get {return (Byte)_FlashStorageWorkingStatus; }
            set {
                _FlashStorageWorkingStatus = (Byte)value;
                RaisePropertyChanged(() => Flashstorageworkingstatus);
            }
        }

        public byte[] Reserved {
            get {return (byte[])_Reserved; }
            set {
                _Reserved = (byte[])value;
                RaisePropertyChanged(() => Reserved);
            }
        }

		#endregion
    }

    [I18N("PelraVia")]
	[BlockType(1439)]
    public class SyslogFlashSystemStatus : AbstractBlock, ByteSerializable {

        [IncludeInStream()]
        public Byte _FlashStorageWorkingStatus;

        [IncludeInStream()]
        public byte[] _Reserved;

		#region Constructors (1) 

        public SyslogFlashSystemStatus() {
            initVars();

            // call InitCustomCode if available
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null) {
                mi.Invoke(this, null);
            }
        }

		#endregion Constructors 

		#region Private Methods (2) 

        private void initVars() {
            _Reserved = ArrayHelper.InitArray<byte>(3);
        }

        protected void CheckMarks() {}

		#endregion Private Methods 

        #region Member Access

        [Description("lblBit0enabled_Pro_Disabledbit1syslogflashsystemstate1ok0notok")]
		public Byte Flashstorageworkingstatus {
            get {return (Byte)_FlashStorageWorkingStatus; }
            set {
                _FlashStorageWorkingStatus = (Byte)value;
                RaisePropertyChanged(() => Flashstorageworkingstatus);
            }
        }

        public byte[] Reserved {
            get {return (byte[])_Reserved; }
            set {
                _Reserved = (byte[])value;
                RaisePropertyChanged(() => Reserved);
            }
        }

		#endregion
    }

    /// <summary>
    /// This class is laid out like SyslogCardStatus: one status byte plus 3 requested reserved
    /// bytes.
    /// </summary>
    [I18N("PelraVia")]
	[BlockType(1437)]
    public class SyslogSystemStatus : AbstractBlock, ByteSerializable {

        [IncludeInStream()]
        public Byte _States;

        [IncludeInStream()]
        public byte[] _Reserved;

		#region Constructors (1) 

        public SyslogSystemStatus() {
            initVars();

            // call InitCustomCode if available
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null) {
                mi.Invoke(this, null);
            }
        }

		#endregion Constructors 

		#region Private Methods (2) 

        private void initVars() {
            _Reserved = ArrayHelper.InitArray<byte>(3);
        }

        protected void CheckMarks() {}

		#endregion Private Methods 

        #region Member Access

        [Description("lblBit0enabled_Pro_Disabledbit1syslogsystemstate1ok0notok")]
		public Byte States {
            get {return (Byte)_States; }
            set {
                _States = (Byte)value;
                RaisePropertyChanged(() => States);
            }
        }

        public byte[] Reserved {
            get {return (byte[])_Reserved; }
            set {
                _Reserved = (byte[])value;
                RaisePropertyChanged(() => Reserved);
            }
        }

		#endregion
    }

    [I18N("PelraVia")]
	[BlockType(1110)]
    public class SystemInfo : AbstractBlock, ByteSerializable {

        /// <summary>
        /// The field data comes to 4 + 1 + 1 + 2 = 8 bytes.
        /// </summary>
        [IncludeInStream()]
        public UInt32 _RandomSystemId;

        /// <summary>
        /// _IsMaster is exposed as a raw Byte by Ismaster, with no conversion like the one
        /// SyslogCfg.Enabled uses.
        /// </summary>
        [IncludeInStream()]
        public Byte _IsMaster;

        [IncludeInStream()]
        public Byte _Reserved1;

        [IncludeInStream()]
        public UInt16 _Reserved2;

		#region Constructors (1) 

        public SystemInfo() {
            initVars();

            // call InitCustomCode if available
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null) {
                mi.Invoke(this, null);
            }
        }

		#endregion Constructors 

		#region Private Methods (2) 

        private void initVars() {}

        protected void CheckMarks() {}

		#endregion Private Methods 

        #region Member Access

		/// <summary>
		/// Unlike the syslog blocks above, these setters only assign the field and never call
		/// RaisePropertyChanged, so bound views are not told of the change.
		/// </summary>
		public UInt32 Randomsystemid {
            get {return (UInt32)_RandomSystemId; }
            set { _RandomSystemId = (UInt32)value; }
        }

		public Byte Ismaster {
            get {return (Byte)_IsMaster; }
            set { _IsMaster = (Byte)value; }
        }

		public Byte Reserved1 {
            get {return (Byte)_Reserved1; }
            set { _Reserved1 = (Byte)value; }
        }

		public UInt16 Reserved2 {
            get {return (UInt16)_Reserved2; }
            set { _Reserved2 = (UInt16)value; }
        }

		#endregion
    }
}
