/*
 * Defines three status blocks of growing size, tagged BlockType 25, 1302 and 1405. Each holds a
 * 32-bit status word, a Single temperature reading and fixed-size arrays of status values.
 * SystemStatusExt repeats SystemStatus's fields in the same order, doubles LogicStatus from 20 to
 * 40 entries and appends ConverterStatus and DeltaValueDetectStatus. SystemStatusExt2 repeats
 * SystemStatusExt and appends an Int32 MeanDiffStatus array. The properties pass fields and array
 * references through unchanged and raise no change notifications.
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
    [I18N("PelraVia")]
	[BlockType(25)]
    public class SystemStatus : AbstractBlock, ByteSerializable {

        /// <summary>
        /// The status word is held as a raw UInt32; nothing in this class reads or sets its
        /// individual bits.
        /// </summary>
        [IncludeInStream()]
        public UInt32 _SystemStatus;

        /// <summary>
        /// A Single takes 4 bytes, so together with _SystemStatus the scalar fields hold 8 bytes.
        /// </summary>
        [IncludeInStream()]
        public Single _AmbienteTemperature;

        [IncludeInStream()]
        public UInt16[] _FunctionStatus;

        [IncludeInStream()]
        public UInt16[] _DigitalOutStatus;

        [IncludeInStream()]
        public UInt16[] _MonitoringStatus;

        [IncludeInStream()]
        public UInt16[] _CurrentOut;

        [IncludeInStream()]
        public UInt16[] _CurrentOutStatus;

        [IncludeInStream()]
        public UInt16[] _DigitalInStatus;

        [IncludeInStream()]
        public UInt16[] _DisplayStatus;

        /// <summary>
        /// LogicStatus is requested at 20 entries here but at 40 in both Ext classes. Indexes 20 to
        /// 39 therefore exist only there, and code shared across the three types must not assume
        /// one length.
        /// </summary>
        [IncludeInStream()]
        public UInt16[] _LogicStatus;

		#region Constructors (1) 

        public SystemStatus() {
            // initVars must come first, because until it runs every array field is null. A custom
            // hook or a reader touching Functionstatus before then would get a null reference.
            initVars();

            // call InitCustomCode if available
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null) {
                mi.Invoke(this, null);
            }
        }

		#endregion Constructors 

		#region Private Methods (2) 

        /// <summary>
        /// The lengths requested add up to 20 + 6 + 40 + 4 + 4 + 6 + 6 + 20 = 106 UInt16 values.
        /// That is 212 bytes, and with the 8 scalar bytes the field data comes to 220 bytes.
        /// </summary>
        private void initVars() {
            _FunctionStatus = ArrayHelper.InitArray<UInt16>(20);
            _DigitalOutStatus = ArrayHelper.InitArray<UInt16>(6);
            _MonitoringStatus = ArrayHelper.InitArray<UInt16>(40);
            _CurrentOut = ArrayHelper.InitArray<UInt16>(4);
            _CurrentOutStatus = ArrayHelper.InitArray<UInt16>(4);
            _DigitalInStatus = ArrayHelper.InitArray<UInt16>(6);
            _DisplayStatus = ArrayHelper.InitArray<UInt16>(6);
            _LogicStatus = ArrayHelper.InitArray<UInt16>(20);
        }

        protected void CheckMarks() {}

		#endregion Private Methods 

        #region Member Access

		/// <summary>
		/// These setters assign the field and nothing more. Unlike the syslog blocks, they never
		/// call RaisePropertyChanged, so bound views are not told of the change.
		/// </summary>
		public UInt32 Systemstatus {
            get {return (UInt32)_SystemStatus; }
            set { _SystemStatus = (UInt32)value; }
        }

		public Single Ambientetemperature {
            get {return (Single)_AmbienteTemperature; }
            set { _AmbienteTemperature = (Single)value; }
        }

		/// <summary>
		/// The getter returns the block's own array, so writing an element through it, as in
		/// Functionstatus[0] = 1, changes the block directly. The setter stores the caller's array
		/// without copying it or checking its length.
		/// </summary>
		public UInt16[] Functionstatus {
            get {return (UInt16[])_FunctionStatus; }
            set { _FunctionStatus = (UInt16[])value; }
        }

		public UInt16[] Digitaloutstatus {
            get {return (UInt16[])_DigitalOutStatus; }
            set { _DigitalOutStatus = (UInt16[])value; }
        }

		public UInt16[] Monitoringstatus {
            get {return (UInt16[])_MonitoringStatus; }
            set { _MonitoringStatus = (UInt16[])value; }
        }

        /// <summary>
        /// Currentout carries the same label key in all three classes, and its array is requested
        /// at 4 entries in each.
        /// </summary>
        [Description("lblInmikroa")]
		public UInt16[] Currentout {
            get {return (UInt16[])_CurrentOut; }
            set { _CurrentOut = (UInt16[])value; }
        }

		public UInt16[] Currentoutstatus {
            get {return (UInt16[])_CurrentOutStatus; }
            set { _CurrentOutStatus = (UInt16[])value; }
        }

		public UInt16[] Digitalinstatus {
            get {return (UInt16[])_DigitalInStatus; }
            set { _DigitalInStatus = (UInt16[])value; }
        }

		public UInt16[] Displaystatus {
            get {return (UInt16[])_DisplayStatus; }
            set { _DisplayStatus = (UInt16[])value; }
        }

		public UInt16[] Logicstatus {
            get {return (UInt16[])_LogicStatus; }
            set { _LogicStatus = (UInt16[])value; }
        }

		#endregion
    }

    /// <summary>
    /// The leading ten fields match SystemStatus in name and order. Only _ConverterStatus and
    /// _DeltaValueDetectStatus are new, and they follow _LogicStatus.
    /// </summary>
    [I18N("PelraVia")]
	[BlockType(1302)]
    public class SystemStatusExt : AbstractBlock, ByteSerializable {

        [IncludeInStream()]
        public UInt32 _SystemStatus;

        [IncludeInStream()]
        public Single _AmbienteTemperature;

        [IncludeInStream()]
        public UInt16[] _FunctionStatus;

        [IncludeInStream()]
        public UInt16[] _DigitalOutStatus;

        [IncludeInStream()]
        public UInt16[] _MonitoringStatus;

        [IncludeInStream()]
        public UInt16[] _CurrentOut;

        [IncludeInStream()]
        public UInt16[] _CurrentOutStatus;

        [IncludeInStream()]
        public UInt16[] _DigitalInStatus;

        [IncludeInStream()]
        public UInt16[] _DisplayStatus;

        [IncludeInStream()]
        public UInt16[] _LogicStatus;

        [IncludeInStream()]
        public UInt16[] _ConverterStatus;

        [IncludeInStream()]
        public UInt16[] _DeltaValueDetectStatus;

		#region Constructors (1) 

        /// <summary>
        /// The same constructor order holds here: the arrays exist before any InitCustomCode on the
        /// runtime type is invoked.
        /// </summary>
        public SystemStatusExt() {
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
            _FunctionStatus = ArrayHelper.InitArray<UInt16>(20);
            _DigitalOutStatus = ArrayHelper.InitArray<UInt16>(6);
            _MonitoringStatus = ArrayHelper.InitArray<UInt16>(40);
            _CurrentOut = ArrayHelper.InitArray<UInt16>(4);
            _CurrentOutStatus = ArrayHelper.InitArray<UInt16>(4);
            _DigitalInStatus = ArrayHelper.InitArray<UInt16>(6);
            _DisplayStatus = ArrayHelper.InitArray<UInt16>(6);
            // LogicStatus is requested at 40 entries here, twice SystemStatus's 20. With
            // ConverterStatus (8) and DeltaValueDetectStatus (2), the arrays total 136 UInt16
            // values, or 272 bytes, and 280 bytes with the scalars.
            _LogicStatus = ArrayHelper.InitArray<UInt16>(40);
            _ConverterStatus = ArrayHelper.InitArray<UInt16>(8);
            _DeltaValueDetectStatus = ArrayHelper.InitArray<UInt16>(2);
        }

        protected void CheckMarks() {}

		#endregion Private Methods 

        #region Member Access

		public UInt32 Systemstatus {
            get {return (UInt32)_SystemStatus; }
            set { _SystemStatus = (UInt32)value; }
        }

		public Single Ambientetemperature {
            get {return (Single)_AmbienteTemperature; }
            set { _AmbienteTemperature = (Single)value; }
        }

		public UInt16[] Functionstatus {
            get {return (UInt16[])_FunctionStatus; }
            set { _FunctionStatus = (UInt16[])value; }
        }

		public UInt16[] Digitaloutstatus {
            get {return (UInt16[])_DigitalOutStatus; }
            set { _DigitalOutStatus = (UInt16[])value; }
        }

		public UInt16[] Monitoringstatus {
            get {return (UInt16[])_MonitoringStatus; }
            set { _MonitoringStatus = (UInt16[])value; }
        }

        [Description("lblInmikroa")]
		public UInt16[] Currentout {
            get {return (UInt16[])_CurrentOut; }
            set { _CurrentOut = (UInt16[])value; }
        }

		public UInt16[] Currentoutstatus {
            get {return (UInt16[])_CurrentOutStatus; }
            set { _CurrentOutStatus = (UInt16[])value; }
        }

		public UInt16[] Digitalinstatus {
            get {return (UInt16[])_DigitalInStatus; }
            set { _DigitalInStatus = (UInt16[])value; }
        }

		public UInt16[] Displaystatus {
            get {return (UInt16[])_DisplayStatus; }
            set { _DisplayStatus = (UInt16[])value; }
        }

		public UInt16[] Logicstatus {
            get {return (UInt16[])_LogicStatus; }
            set { _LogicStatus = (UInt16[])value; }
        }

        /// <summary>
        /// The setter keeps whatever array it is given. A caller replacing Converterstatus is
        /// responsible for the 8-entry length that initVars requested.
        /// </summary>
        [Description("lblStatusofconverter")]
		public UInt16[] Converterstatus {
            get {return (UInt16[])_ConverterStatus; }
            set { _ConverterStatus = (UInt16[])value; }
        }

		public UInt16[] Deltavaluedetectstatus {
            get {return (UInt16[])_DeltaValueDetectStatus; }
            set { _DeltaValueDetectStatus = (UInt16[])value; }
        }

		#endregion
    }

    /// <summary>
    /// Repeats SystemStatusExt field for field and adds _MeanDiffStatus at the end.
    /// </summary>
    [I18N("PelraVia")]
	[BlockType(1405)]
    public class SystemStatusExt2 : AbstractBlock, ByteSerializable {

        [IncludeInStream()]
        public UInt32 _SystemStatus;

        [IncludeInStream()]
        public Single _AmbienteTemperature;

        [IncludeInStream()]
        public UInt16[] _FunctionStatus;

        [IncludeInStream()]
        public UInt16[] _DigitalOutStatus;

        [IncludeInStream()]
        public UInt16[] _MonitoringStatus;

        [IncludeInStream()]
        public UInt16[] _CurrentOut;

        [IncludeInStream()]
        public UInt16[] _CurrentOutStatus;

        [IncludeInStream()]
        public UInt16[] _DigitalInStatus;

        [IncludeInStream()]
        public UInt16[] _DisplayStatus;

        [IncludeInStream()]
        public UInt16[] _LogicStatus;

        [IncludeInStream()]
        public UInt16[] _ConverterStatus;

        [IncludeInStream()]
        public UInt16[] _DeltaValueDetectStatus;

        /// <summary>
        /// This is the only signed array across the three classes. Its Int32 elements take 4 bytes
        /// each, so the 8 entries requested add 32 bytes, giving 280 + 32 = 312 bytes of field
        /// data.
        /// </summary>
        [IncludeInStream()]
        public Int32[] _MeanDiffStatus;

		#region Constructors (1) 

        public SystemStatusExt2() {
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
            _FunctionStatus = ArrayHelper.InitArray<UInt16>(20);
            _DigitalOutStatus = ArrayHelper.InitArray<UInt16>(6);
            _MonitoringStatus = ArrayHelper.InitArray<UInt16>(40);
            _CurrentOut = ArrayHelper.InitArray<UInt16>(4);
            _CurrentOutStatus = ArrayHelper.InitArray<UInt16>(4);
            _DigitalInStatus = ArrayHelper.InitArray<UInt16>(6);
            _DisplayStatus = ArrayHelper.InitArray<UInt16>(6);
            _LogicStatus = ArrayHelper.InitArray<UInt16>(40);
            _ConverterStatus = ArrayHelper.InitArray<UInt16>(8);
            _DeltaValueDetectStatus = ArrayHelper.InitArray<UInt16>(2);
            // The eight Int32 entries are requested after all the UInt16 arrays, following the
            // field order.
            _MeanDiffStatus = ArrayHelper.InitArray<Int32>(8);
        }

        protected void CheckMarks() {}

		#endregion Private Methods 

        #region Member Access

		public UInt32 Systemstatus {
            get {return (UInt32)_SystemStatus; }
            set { _SystemStatus = (UInt32)value; }
        }

		public Single Ambientetemperature {
            get {return (Single)_AmbienteTemperature; }
            set { _AmbienteTemperature = (Single)value; }
        }

		public UInt16[] Functionstatus {
            get {return (UInt16[])_FunctionStatus; }
            set { _FunctionStatus = (UInt16[])value; }
        }

		public UInt16[] Digitaloutstatus {
            get {return (UInt16[])_DigitalOutStatus; }
            set { _DigitalOutStatus = (UInt16[])value; }
        }

		public UInt16[] Monitoringstatus {
            get {return (UInt16[])_MonitoringStatus; }
            set { _MonitoringStatus = (UInt16[])value; }
        }

        [Description("lblInmikroa")]
		public UInt16[] Currentout {
            get {return (UInt16[])_CurrentOut; }
            set { _CurrentOut = (UInt16[])value; }
        }

		public UInt16[] Currentoutstatus {
            get {return (UInt16[])_CurrentOutStatus; }
            set { _CurrentOutStatus = (UInt16[])value; }
        }

		public UInt16[] Digitalinstatus {
            get {return (UInt16[])_DigitalInStatus; }
            set { _DigitalInStatus = (UInt16[])value; }
        }

		public UInt16[] Displaystatus {
            get {return (UInt16[])_DisplayStatus; }
            set { _DisplayStatus = (UInt16[])value; }
        }

		public UInt16[] Logicstatus {
            get {return (UInt16[])_LogicStatus; }
            set { _LogicStatus = (UInt16[])value; }
        }

        [Description("lblStatusofconverter")]
		public UInt16[] Converterstatus {
            get {return (UInt16[])_ConverterStatus; }
            set { _ConverterStatus = (UInt16[])value; }
        }

		public UInt16[] Deltavaluedetectstatus {
            get {return (UInt16[])_DeltaValueDetectStatus; }
            set { _DeltaValueDetectStatus = (UInt16[])value; }
        }

		/// <summary>
		/// Meandiffstatus returns Int32[] rather than UInt16[], so code that walks the status
		/// arrays alike must allow negative values here.
		/// </summary>
		public Int32[] Meandiffstatus {
            get {return (Int32[])_MeanDiffStatus; }
            set { _MeanDiffStatus = (Int32[])value; }
        }

		#endregion
    }
}
