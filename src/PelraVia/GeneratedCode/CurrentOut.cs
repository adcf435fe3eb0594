/*
 * Defines the block of block type 8 that configures a current output: data and status source
 * addresses, a suppression switch, a delay time, an output mode, a break point, the measurement
 * range mapped onto the output, and a calibration factor and shift. Defaults are set before the
 * optional reflective InitCustomCode hook runs, and the setters assign without change
 * notification.
 */
using System;
using log4net;
using System.Text;
using System.Reflection;
using System.ComponentModel;

using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using UInt8 = System.Byte;
using Int8 = System.SByte;
using BlockAddress = DravaRia.AtgCommunication.BlockAddress;
using CommonDAVFramework.Helper;


// Liefert den Stromausgang eines korrigierten Messwertes

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType(8)]
	public class CurrentOut : AbstractBlock, ByteSerializable
	{
		[IncludeInStream()] public BlockAddress _DataSource;
		[IncludeInStream()] public BlockAddress _StatusSource;
		[IncludeInStream()] public Int16 _SuppressionEnabled;
		[IncludeInStream()] public Int16 _DelayTime;
		[IncludeInStream()] public CurrentOutMode _Mode;
		[IncludeInStream()] public BreakPoint _BreakPoint;
		[IncludeInStream()] public float _MeasRangeMin;
		[IncludeInStream()] public float _MeasRangeMax;
		[IncludeInStream()] public float _OutputCalibration;
		[IncludeInStream()] public float _OutputShift;

        public CurrentOut()
		{
			initVars();

			MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[]{}); if(mi != null) { mi.Invoke(this, null); }
		}

		private void initVars()
		{
			// Defaults: MODE_0_20MA, range 0 to 100, calibration 1 and shift 0, the last two
			// inside their RangeValidator bounds; the suppression and delay fields are zeroed
			// explicitly.
			_DataSource = new BlockAddress(); _StatusSource = new BlockAddress(); _SuppressionEnabled = 0; _DelayTime = 0; _Mode = CurrentOutMode.MODE_0_20MA; _BreakPoint = new BreakPoint(); _MeasRangeMin = 0; _MeasRangeMax = 100; _OutputCalibration = 1; _OutputShift = 0;
		}

		protected void CheckMarks() {}
		#region Access properties
		
		[Description("lblNumbergrouptoaddressmeasurementblocksandfunctions")] public BlockAddress Datasource { get { return _DataSource; } set { _DataSource = value; } }
		[Description("lblNumbergrouptoaddressinternalstatus")] public BlockAddress Statussource { get { return _StatusSource; } set { _StatusSource = value; } }
		
		/// <summary>
		/// The Int16 is exposed as a bool through StandartConversion.Convert, so writes store only
		/// what true or false converts to.
		/// </summary>
		[Description("lbl0_Pro_1Foroffandon")] public bool Suppressionenabled { get { return StandartConversion.Convert<bool>(_SuppressionEnabled); } set { _SuppressionEnabled = StandartConversion.Convert<Int16>(value); } }
		[Description("lblTauforrising_Pro_Fallingofpt1elementinms")] [RangeValidator(Min="0", Max="25.5")] public Int16 Delaytime { get { return _DelayTime; } set { _DelayTime = value; } }
		public CurrentOutMode Mode { get { return _Mode; } set { _Mode = value; } }
		public BreakPoint Breakpoint { get { return _BreakPoint; } set { _BreakPoint = value; } }
		
		/// <summary>
		/// No RangeValidator is attached to either end of the measurement range, unlike the
		/// calibration factor and shift.
		/// </summary>
		[Description("lblMeasurementrangewhichrelatesto0_Pro_4Macurrentoutputsettingin0_Pro_4Ma20maoperationmode")] public float Measrangemin { get { return _MeasRangeMin; } set { _MeasRangeMin = value; } }
		[Description("lblMeasurementrangewhichrelatesto20macurrentoutputsettingin0_Pro_4Ma20maoperationmode")] public float Measrangemax { get { return _MeasRangeMax; } set { _MeasRangeMax = value; } }
		/// <summary>
		/// RangeValidator attributes carry their bounds as strings: 0.9 to 1.1 for this factor and
		/// -2 to 2 for the shift below, which the Unit attribute marks as milliampere.
		/// </summary>
		[Description("lblFactortocalibratethecurrentoutputbymax0911")] [RangeValidator(Min="0.9", Max="1.1")] public float Outputcalibration { get { return _OutputCalibration; } set { _OutputCalibration = value; } }
		[Unit("unit_milliampere", "false")] [Description("lblShiftsthecurrentoutputbymax_Pro_2Maaround0")] [RangeValidator(Min="-2", Max="2")] public float Outputshift { get { return _OutputShift; } set { _OutputShift = value; } }
		#endregion
	}
}
