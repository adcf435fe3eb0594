/*
 * Describes one recorded run as twelve stream fields: a state, a sample count, low and high
 * speeds, start and end time stamps, range data, a reserved word, and a float scale and offset.
 * Unlike the block classes, it derives from Prism's BindableBase. Every setter therefore assigns
 * the field and then raises PropertyChanged under the property's name, which lets bound views
 * refresh. initVars sets Scale and Offset explicitly, and all other fields keep their zero
 * defaults.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using DravaRia;
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;


namespace PelraVia.GeneratedCode {
	[I18N("PelraVia")]
	public partial class RudHeader : BindableBase, ByteSerializable
	{
    
		///<summary>
		///groupSize 1
		///</summary>
		[IncludeInStream()]public short _State;
		
		[IncludeInStream()]public short _NofData;
		
		/// <summary>
		/// The speeds are ushort, so they cover 0 to 65535 and cannot hold negative values, while
		/// Rangemin and Rangemax below are signed shorts.
		/// </summary>
		[IncludeInStream()]public ushort _SpeedLow;
		
		[IncludeInStream()]public ushort _SpeedHigh;
		
		/// <summary>
		/// The time stamps are stored as raw 32-bit ints, and no conversion to a date happens in
		/// this class.
		/// </summary>
		[IncludeInStream()]public int _StartTimeStamp;
		
		[IncludeInStream()]public int _EndTimeStamp;
		
		[IncludeInStream()]public short _RangeSteps;
		
		[IncludeInStream()]public short _RangeMin;
		
		[IncludeInStream()]public short _RangeMax;
		
		[IncludeInStream()]public short _Reserved;
		
		[IncludeInStream()]public float _Scale;
		
		[IncludeInStream()]public float _Offset;

		/// <summary>
		/// PelraVia.GeneratedCode.RudHeader. 
		/// </summary>
		public RudHeader()
		{
			initVars();
			var m = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			if (m != null)
			{
				m.Invoke(this, null);
			}
		}
        void initVars()
        {
			// Scale starts at 1.0f instead of the float default of 0.0f; the explicit offset of
			// 0.0f is the same as the default.
			_Scale = 1.0f;
			_Offset = 0.0f;
        }
		protected void CheckMarks() { }



		/// <summary>
		/// 0uprundown1rundownstate_
		/// </summary>
		[Description("lblRunuporrundownstate")]
		public short State
		{
			get { return _State; }
			// The event is raised on every set, even when the new value equals the old one,
			// because the setter neither compares the values nor uses SetProperty.
			set { _State = value;  RaisePropertyChanged("State"); }
		}
		/// <summary>
		/// Numberofdatasamples_
		/// </summary>
		[Description("lblNumberofdatablocks")]
		public short Nofdata
		{
			get { return _NofData; }
			// The name string must match the property name exactly, here Nofdata rather than the
			// field name NofData, so renaming the property means changing this string as well.
			set { _NofData = value;  RaisePropertyChanged("Nofdata"); }
		}
		/// <summary>
		/// unit_rpm_
		/// </summary>
		[Description("lblLowerrundownspeed")]
		public ushort Speedlow
		{
			get { return _SpeedLow; }
			set { _SpeedLow = value;  RaisePropertyChanged("Speedlow"); }
		}
		/// <summary>
		/// unit_rpm_
		/// </summary>
		[Description("lblUpperrundownspeed")]
		public ushort Speedhigh
		{
			get { return _SpeedHigh; }
			set { _SpeedHigh = value;  RaisePropertyChanged("Speedhigh"); }
		}
		/// <summary>
		/// Timestampofstevstart_
		/// </summary>
		[Description("lblTimeanddateofrudstart")]
		public int Starttimestamp
		{
			get { return _StartTimeStamp; }
			set { _StartTimeStamp = value;  RaisePropertyChanged("Starttimestamp"); }
		}
		/// <summary>
		/// Timestampofstevend_
		/// </summary>
		[Description("lblTimeanddateofrudstop")]
		public int Endtimestamp
		{
			get { return _EndTimeStamp; }
			set { _EndTimeStamp = value;  RaisePropertyChanged("Endtimestamp"); }
		}
		/// <summary>
		/// Availablestepsindatalist_
		/// </summary>
		[Description("lblAvailablesteps")]
		public short Rangesteps
		{
			get { return _RangeSteps; }
			set { _RangeSteps = value;  RaisePropertyChanged("Rangesteps"); }
		}
		/// <summary>
		/// unit_rpm_
		/// </summary>
		[Description("lblSpeedminimumduringrud")]
		public short Rangemin
		{
			get { return _RangeMin; }
			set { _RangeMin = value;  RaisePropertyChanged("Rangemin"); }
		}
		/// <summary>
		/// unit_rpm_
		/// </summary>
		[Description("lblSpeedmaximumduringrud")]
		public short Rangemax
		{
			get { return _RangeMax; }
			set { _RangeMax = value;  RaisePropertyChanged("Rangemax"); }
		}
		/// <summary>
		/// Alignment_
		/// </summary>
		[Description("lblForalignment")]
		public short Reserved
		{
			get { return _Reserved; }
			set { _Reserved = value;  RaisePropertyChanged("Reserved"); }
		}
		/// <summary>
		/// QuarterQinSpeedformula_
		/// </summary>
		public float Scale
		{
			get { return _Scale; }
			set { _Scale = value;  RaisePropertyChanged("Scale"); }
		}
		/// <summary>
		/// QuarterQinSpeedformula_
		/// </summary>
		public float Offset
		{
			get { return _Offset; }
			set { _Offset = value;  RaisePropertyChanged("Offset"); }
		}


	}
}
