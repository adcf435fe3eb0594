/*
 * Holds the status of block type 1430: a timestamp, eight float band values, the minimum, maximum
 * and average speed, a validity byte and three reserved bytes, each in a public IncludeInStream
 * field. Construction builds the two arrays, leaves the scalars at zero, then runs the optional
 * InitCustomCode hook. Each setter stores its value and raises a change notification named by
 * lambda.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DravaRia.AtgCommunication;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType((uint)1430)] 
	public class AnalysisBandOrderStatus : AbstractBlock, ByteSerializable
	{

	[IncludeInStream()] public int _CurrTime;
	[IncludeInStream()] public float[] _BandValues;
	[IncludeInStream()] public uint _CurrSpeedMin;
	[IncludeInStream()] public uint _CurrSpeedMax;
	[IncludeInStream()] public uint _CurrSpeedAVG;
	[IncludeInStream()] public byte _IsValid;
	[IncludeInStream()] public byte[] _Reserved;


		public AnalysisBandOrderStatus()
		{
			initVars();

			MethodInfo customInit = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			if (customInit != null)
			{
				customInit.Invoke(this, null);
			}
		}

		private void initVars()
		{
	// The band array is built with 8 entries and the reserved array with 3. The setters replace
	// these references without checking length.
	_BandValues = ArrayHelper.InitArray<float>(8);
	_Reserved = ArrayHelper.InitArray<byte>(3);

		}

		protected void CheckMarks()
		{
		}

		[Description("lblTimestampofstatusvalues")]
		public int Currtime
		{
			get
			{
				return _CurrTime;

			}
			set
			{
				_CurrTime = value;

			RaisePropertyChanged(() => this.Currtime);
		}

	}

		[Description("lblResultvalues")]
		public float[] Bandvalues
		{
			get
			{
				return _BandValues;

			}
			set
			{
				_BandValues = value;

			RaisePropertyChanged(() => this.Bandvalues);
		}

	}

		[Description("lblMinimumspeedduringthecurrentmeasurementblocksize")]
		public uint Currspeedmin
		{
			get
			{
				return _CurrSpeedMin;

			}
			set
			{
				_CurrSpeedMin = value;

			RaisePropertyChanged(() => this.Currspeedmin);
		}

	}

		[Description("lblMaximumspeedduringthecurrentmeasurementblocksize")]
		public uint Currspeedmax
		{
			get
			{
				return _CurrSpeedMax;

			}
			set
			{
				_CurrSpeedMax = value;

			RaisePropertyChanged(() => this.Currspeedmax);
		}

	}

		[Description("lblAveragespeedduringthecurrentmeasurementblocksize")]
		public uint Currspeedavg
		{
			get
			{
				return _CurrSpeedAVG;

			}
			set
			{
				_CurrSpeedAVG = value;

			RaisePropertyChanged(() => this.Currspeedavg);
		}

	}

		/// <summary>
		/// Unlike the bool wrappers in AnalysisBandOrder, this property exposes the validity byte
		/// as it is. Callers must interpret the number themselves.
		/// </summary>
		[Description("lbl1Speedvalueanddeviationareinrange0speedvalueordeviationisoutofrange")]
		public byte Isvalid
		{
			get
			{
				return _IsValid;

			}
			set
			{
				_IsValid = value;

			RaisePropertyChanged(() => this.Isvalid);
		}

	}

	public byte[] Reserved
	{
		get
		{
			return _Reserved;

		}
		set
		{
			_Reserved = value;

			RaisePropertyChanged(() => this.Reserved);
		}

	}


	}
}
