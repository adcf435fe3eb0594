/*
 * Carries device service data as block type 40. The data covers temperature extremes, counters for
 * config updates, work hours, power-ons, resets and per-channel errors, an initialization flag, an
 * intersection point and a build date string. The two temperatures are stored as shorts but
 * exposed as floats, passing through StandartConversion in both directions, while every other
 * property passes its field through unchanged. The nested ValueIds enum is backed by short; its
 * members run from 0 to 3 and from 5 to 8 with no member for 4, so casting a raw 4 gives an
 * unnamed value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Reflection;
using DravaRia;
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;


namespace PelraVia.GeneratedCode {
	[I18N("PelraVia")]
	[BlockType(40)]
	public partial class Service : AbstractBlock, ByteSerializable
	{
    
		///<summary>
		///groupSize 1
		///</summary>
		[IncludeInStream()]public short _MinTemperature;
		
		[IncludeInStream()]public short _MaxTemperature;
		
		[IncludeInStream()]public short _NofConfigUpdates;
		
		/// <summary>
		/// This reserved short is declared between the short and int fields and, unlike the one in
		/// SensorTempProcess, is exposed through a property.
		/// </summary>
		[IncludeInStream()]public short _Reserved;
		
		[IncludeInStream()]public int _WorkHours;
		
		[IncludeInStream()]public int _NofPowerOn;
		
		[IncludeInStream()]public int _NofResets;
		
		[IncludeInStream()]public int _NofErrorsChan1;
		
		[IncludeInStream()]public int _NofErrorsChan2;
		
		[IncludeInStream()]public int _IsInitialized;
		
		[IncludeInStream()]public float _IntersectionPoint;
		
		/// <summary>
		/// The build date occupies a fixed 24 characters in the stream, and initVars leaves it
		/// null.
		/// </summary>
		[IncludeInStream(StringLength = 24)]public string _BuildDate;

		/// <summary>
		/// PelraVia.GeneratedCode.Service. 
		/// </summary>
		public Service()
		{
			initVars();
			var m = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			if (m != null)
			{
				m.Invoke(this, null);
			}
		}
        /// <summary>
        /// initVars is empty, so every number starts at zero and the string at null before
        /// InitCustomCode runs.
        /// </summary>
        void initVars()
        {
        }
		protected void CheckMarks() { }



		/// <summary>
		/// unit_deg_
		/// </summary>
		[Description("lblMintemperature")]
		public float Mintemperature
		{
			// Reading and writing use the same arguments, 0.1 and 0, and differ only in the last
			// flag (false here, true in the setter), so both directions must change together to
			// keep a stored value readable.
			get { return StandartConversion.Convert<float>(_MinTemperature, 0.1, 0, false); }
			set { _MinTemperature = StandartConversion.Convert<short>(value, 0.1, 0, true); }
		}
		/// <summary>
		/// unit_deg_
		/// </summary>
		[Description("lblMaxtemperature")]
		public float Maxtemperature
		{
			get { return StandartConversion.Convert<float>(_MaxTemperature, 0.1, 0, false); }
			// This uses the same conversion pair as Mintemperature, and the short field limits how
			// large a stored value can be.
			set { _MaxTemperature = StandartConversion.Convert<short>(value, 0.1, 0, true); }
		}
		[Description("lblNumberofconfigupdates")]
		public short Nofconfigupdates
		{
			get { return _NofConfigUpdates; }
			set { _NofConfigUpdates = value; }
		}
		/// <summary>
		/// Alignment_
		/// </summary>
		[Description("lblForalignment")]
		public short Reserved
		{
			get { return _Reserved; }
			set { _Reserved = value; }
		}
		[Description("lblWorkhours")]
		public int Workhours
		{
			get { return _WorkHours; }
			set { _WorkHours = value; }
		}
		[Description("lblNumberofpoweron")]
		public int Nofpoweron
		{
			get { return _NofPowerOn; }
			set { _NofPowerOn = value; }
		}
		[Description("lblNumberofresets")]
		public int Nofresets
		{
			get { return _NofResets; }
			set { _NofResets = value; }
		}
		[Description("lblNumberoferrorschannel1")]
		public int Noferrorschan1
		{
			get { return _NofErrorsChan1; }
			set { _NofErrorsChan1 = value; }
		}
		[Description("lblNumberoferrorschannel2")]
		public int Noferrorschan2
		{
			get { return _NofErrorsChan2; }
			set { _NofErrorsChan2 = value; }
		}
		/// <summary>
		/// 0notinitialized1initialized_
		/// </summary>
		[Description("lblIntersectionpointisalreadyinitialized")]
		public int Isinitialized
		{
			// The flag is stored as an int, and the setter accepts any int value.
			get { return _IsInitialized; }
			set { _IsInitialized = value; }
		}
		[Description("lblIntersectionpointfortandemmeasurement")]
		public float Intersectionpoint
		{
			get { return _IntersectionPoint; }
			set { _IntersectionPoint = value; }
		}
		public string Builddate
		{
			get { return _BuildDate; }
			set { _BuildDate = value; }
		}

		/// <summary>
		///  Definition of the Measured Value Identifiers
		/// </summary>
		public enum ValueIds : short {
			/// <summary>
			///  Unfiltered measured data from hardware
			/// </summary>
			[Description("REC_PT_RAW_SAMPLE")]
			REC_PT_RAW_SAMPLE = 0,
			/// <summary>
			///  Acquisition measured value (DC-coupled PT1/PT2)
			/// </summary>
			[Description("REC_PT_ACQ_VIB_VALUE_DC")]
			REC_PT_ACQ_VIB_VALUE_DC = 1,
			/// <summary>
			///  Acquisition measured value (AC-coupled PT1/PT2)
			/// </summary>
			[Description("REC_PT_ACQ_VIB_VALUE_AC")]
			REC_PT_ACQ_VIB_VALUE_AC = 2,
			/// <summary>
			///  Signal processing unit measured value (AC)
			/// </summary>
			[Description("REC_PT_SPU_VIB_VALUE_AC")]
			REC_PT_SPU_VIB_VALUE_AC = 3,
			/// <summary>
			///  Acquisition value (DC)
			/// </summary>
			[Description("REC_PT_ACQ_STATIC_VALUE_DC")]
			REC_PT_ACQ_STATIC_VALUE_DC = 5,
			/// <summary>
			///  Signal processing unit value (DC)
			/// </summary>
			[Description("REC_PT_SPU_STATIC_VALUE_DC")]
			REC_PT_SPU_STATIC_VALUE_DC = 6,
			/// <summary>
			///  Acquisition measured value (AC) peakVue flag
			/// </summary>
			[Description("REC_PT_ACQ_PEAKVUE_VALUE_AC")]
			REC_PT_ACQ_PEAKVUE_VALUE_AC = 7,
			/// <summary>
			///  Signal processing unit measured value (AC) peakVue flag
			/// </summary>
			[Description("REC_PT_SPU_PEAKVUE_VALUE_AC")]
			REC_PT_SPU_PEAKVUE_VALUE_AC = 8,
		}
	}
}
