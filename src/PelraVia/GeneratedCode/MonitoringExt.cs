using System;
using System.ComponentModel;
using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;

namespace PelraVia.GeneratedCode
{
	/// <summary>
	/// Block type 6; like Monitoring but with a process value source and eight thresholds, so its
	/// layout differs and the two are not interchangeable.
	/// </summary>
	[BlockType(6)]
	[I18N("PelraVia")]
	public class MonitoringExt : AbstractBlock, ByteSerializable
	{
		[IncludeInStream]
		public BlockAddress _DataSource; 
		[IncludeInStream]
		public BlockAddress _StatusSource; 
		[IncludeInStream]
		public float _MultiplierValue; 
		/// <summary>
		/// Takes the place of Reserved1 in Monitoring at the same byte offset.
		/// </summary>
		[IncludeInStream]
		public byte _EnableProcessValue; 
		[IncludeInStream]
		public byte _EnableLimitSuppr; 
		[IncludeInStream]
		public byte _EnableLatching; 
		[IncludeInStream]
		public byte _Reserved2; 
		[IncludeInStream]
		public BlockAddress _ResetLatchFct; 
		[IncludeInStream]
		public Int32 _DelayTimeMs; 
		[IncludeInStream]
		public Int32 _OffsetValue; 
		[IncludeInStream]
		public ushort _Tag; 
		[IncludeInStream]
		public ushort _Reserved3; 
		/// <summary>
		/// Process data source comes after the fixed fields, so it sits between Reserved3 and the
		/// threshold array on the wire.
		/// </summary>
		[IncludeInStream]
		public BlockAddress _ProcessDataSource; 
		/// <summary>
		/// The serializer writes as many thresholds as the array holds; the default of eight sets
		/// the block size.
		/// </summary>
		[IncludeInStream]
		public AlertSetting[] _Threshold; 
		
		public MonitoringExt()
		{

			initVars();
 			// Runs InitCustomCode, when defined, after the defaults are set.
 			System.Reflection.MethodInfo mi_InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[]{});	
			if (mi_InitCustomCode != null)
				mi_InitCustomCode.Invoke(this, null);
		}
		
		private void initVars()
		{
			 _DataSource =new BlockAddress();
			 _StatusSource =new BlockAddress();
			 // Defaults match Monitoring: multiplier 1, suppression on, latching and process value
			 // off.
			 _MultiplierValue = 1;
			 _EnableProcessValue = 0;
			 _EnableLimitSuppr = 1;
			 _EnableLatching = 0;
			 _ResetLatchFct =new BlockAddress();
			 _DelayTimeMs = 0;
			 _OffsetValue = 0;
			 _ProcessDataSource =new BlockAddress();
			 // Eight thresholds, each created so none is null when serialized.
			 _Threshold = ArrayHelper.InitArray<AlertSetting>(8);
		}

		#region Mark check methods 

		protected void CheckMarks()
		{
		}

		#endregion Mark check methods

		#region Properties with getter and setter

		/// <summary>
		/// Description: Number group to address measurement blocks and functions
		/// </summary>
		[Description(@"lblNumbergrouptoaddressmeasurementblocksandfunctions")]
		public BlockAddress Datasource
		{
			get { return _DataSource; }
			set { _DataSource = value;; }
		}
		
		/// <summary>
		/// Description: Number group to address internal status
		/// </summary>
		[Description(@"lblNumbergrouptoaddressinternalstatus")]
		public BlockAddress Statussource
		{
			get { return _StatusSource; }
			set { _StatusSource = value;; }
		}
		
		/// <summary>
		/// Valid range is 1.0 to 5.0
		/// Description: 0 To 10 in 0 1 steps 0 means disabled
		/// </summary>
		[DisplayName(@"lblLimtlevelmultiplier")]
		[Description(@"lbl0To10in01steps0meansdisabled")]
		[RangeValidator(Min="1.0", Max="5.0")]
		public float Multipliervalue
		{
			get { return _MultiplierValue; }
			set { _MultiplierValue = value;; }
		}
		
		/// <summary>
		/// Valid range is 0-1
		/// Description: 0 = Pro 1 = For off and on
		/// </summary>
		[Description(@"lbl0_Pro_1Foroffandon")]
		[RangeValidator(Min="0", Max="1")]
		public bool Enableprocessvalue
		{
			get { return StandartConversion.Convert<bool>(_EnableProcessValue); }
			set { _EnableProcessValue = StandartConversion.Convert<byte>(value);; }
		}
		/// <summary>
		/// Valid range is 0-1
		/// Description: 0 = Pro 1 = For off and on
		/// </summary>
		[Description(@"lbl0_Pro_1Foroffandon")]
		[RangeValidator(Min="0", Max="1")]
		public bool Enablelimitsuppr
		{
			get { return StandartConversion.Convert<bool>(_EnableLimitSuppr); }
			set { _EnableLimitSuppr = StandartConversion.Convert<byte>(value);; }
		}
		/// <summary>
		/// Valid range is 0-1
		/// Description: 0 = Pro 1 = For off and on
		/// </summary>
		[Description(@"lbl0_Pro_1Foroffandon")]
		[RangeValidator(Min="0", Max="1")]
		public bool Enablelatching
		{
			get { return StandartConversion.Convert<bool>(_EnableLatching); }
			set { _EnableLatching = StandartConversion.Convert<byte>(value);; }
		}
		
		/// <summary>
		/// Description: For alignment
		/// </summary>
		[Description(@"lblForalignment")]
		public byte Reserved2
		{
			get { return _Reserved2; }
			set { _Reserved2 = value;; }
		}
		
		/// <summary>
		/// Description: Function pointer for latching
		/// </summary>
		[Description(@"lblFunctionpointerforlatching")]
		public BlockAddress Resetlatchfct
		{
			get { return _ResetLatchFct; }
			set { _ResetLatchFct = value;; }
		}
		
		/// <summary>
		/// Valid range is 0 to 5000
		/// </summary>
		[DisplayName(@"lblDelay")]
		[RangeValidator(Min="0", Max="5000")]
		public Int32 Delaytimems
		{
			get { return _DelayTimeMs; }
			set { _DelayTimeMs = value;; }
		}
		
		public int Offsetvalue
		{
			get { return _OffsetValue; }
			set { _OffsetValue = value;; }
		}
		
		/// <summary>
		/// Description: Used by device utility to identify function of this block
		/// </summary>
		[Description(@"lblUsedbydeviceutilitytoidentifyfunctionofthisblock")]
		public ushort Tag
		{
			get { return _Tag; }
			set { _Tag = value;; }
		}
		
		/// <summary>
		/// Description: For alignment
		/// </summary>
		[Description(@"lblForalignment")]
		public ushort Reserved3
		{
			get { return _Reserved3; }
			set { _Reserved3 = value;; }
		}
		
		/// <summary>
		/// Description: Input pins or internal speed
		/// </summary>
		[Description(@"lblInputpinsorinternalspeed")]
		public BlockAddress Processdatasource
		{
			get { return _ProcessDataSource; }
			set { _ProcessDataSource = value;; }
		}
		
		/// <summary>
		/// No range check or notification; replacing the array with another length changes the
		/// block size.
		/// </summary>
		public AlertSetting[] Threshold
		{
			get { return _Threshold; }
			set { _Threshold = value;; }
		}
				#endregion Properties with getter and setter
	}
}
