using System;
using System.ComponentModel;
using System.Reflection;
using Prism.Mvvm;
using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
	/// <summary>
	/// MEASURE_PROCESS block
	/// </summary>
	[I18NAttribute("PelraVia")][BlockTypeAttribute(47)]
	public class MeasureProcess : AbstractBlock , ByteSerializable
	{
		/// <summary>
		/// IDs for measurement values provided by this block
		/// </summary>
		public enum ValueIds : short
		{
		/// <summary>
		/// Enum Sample
		/// </summary>
			[DescriptionAttribute("MEAS_VALUE_ID_SAMPLE")]
			MEAS_VALUE_ID_SAMPLE = 2,
		/// <summary>
		/// Enum Volt
		/// </summary>
			[DescriptionAttribute("MEAS_VALUE_ID_VOLT")]
			MEAS_VALUE_ID_VOLT = 3,
		/// <summary>
		/// Enum Ampere
		/// </summary>
			[DescriptionAttribute("MEAS_VALUE_ID_AMPERE")]
			MEAS_VALUE_ID_AMPERE = 4,
		/// <summary>
		/// Enum Process
		/// </summary>
			[DescriptionAttribute("MEAS_VALUE_ID_PROCESS")]
			MEAS_VALUE_ID_PROCESS = 6
		}
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public BlockAddress _DataSource;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public VoltageRange _VoltageRange;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public StdUnit _Unit;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public float _ZeroPoint;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public float _GainFactor;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public BlockAddress _ResetMinMax;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public LinTable _Lin;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MeasureProcess(

		)
		{
			// Every field gets a default before the custom hook runs, so the hook can read or
			// override any of them.
			initVars();

			MethodInfo meth = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			// The lookup matches only a public, parameterless instance method named
			// InitCustomCode; when none exists the defaults set below stay in place.
			if (meth != null)
			{
				// Any exception thrown by the hook reaches the caller wrapped in a
				// TargetInvocationException.
				meth.Invoke(this, null);
			}
		}

		/// <summary>
		/// Initialize instance variables
		/// </summary>
		private void initVars()
		{
			_DataSource = new BlockAddress();
			_VoltageRange = new VoltageRange();
			// With NO_UNIT as the default, a new block carries no physical unit until one is set.
			_Unit = StdUnit.NO_UNIT;
			// With a zero point of 0 and a gain factor of 1, the scaling settings start out
			// neutral.
			_ZeroPoint = 0;
			_GainFactor = (float)1;
			// Both address fields start as fresh BlockAddress objects, so the stream never holds a
			// null address.
			_ResetMinMax = new BlockAddress();
			_Lin = new LinTable();
		}

		/// <summary>
		/// Check gui marks for changes
		/// </summary>
		protected void CheckMarks()
		{ 
		} 


		/// <summary>
		/// Property BgDataSource
		/// </summary>
		public BlockAddress Datasource 
		{
			get
			{
				return this._DataSource;
			}
			set
			{
                // None of this block's property setters raise a change notice, so the user
                // interface is not told when a value changes.
                this._DataSource = value;
			}
		}


		/// <summary>
		/// Property BgVoltageRange
		/// </summary>
		[Description("lbl110110V20220ma")]
		public VoltageRange Voltagerange 
		{
			get
			{
				return this._VoltageRange;
			}
			set
			{
                this._VoltageRange = value;
			}
		}


		/// <summary>
		/// Property BgUnit
		/// </summary>
		public StdUnit Unit 
		{
			get
			{
				return this._Unit;
			}
			set
			{
                this._Unit = value;
			}
		}


		/// <summary>
		/// Property BgZeroPoint
		/// </summary>
		public float Zeropoint 
		{
			get
			{
				return this._ZeroPoint;
			}
			set
			{
                this._ZeroPoint = value;
			}
		}


		/// <summary>
		/// Property BgGainFactor
		/// </summary>
		public float Gainfactor 
		{
			get
			{
				return this._GainFactor;
			}
			set
			{
                this._GainFactor = value;
			}
		}


		/// <summary>
		/// Property BgResetMinMax
		/// </summary>
		[Description("lblResetdependingondigitalin")]
		public BlockAddress Resetminmax 
		{
			get
			{
				return this._ResetMinMax;
			}
			set
			{
                // A null assigned here is stored as is and replaces the object created in
                // initVars.
                this._ResetMinMax = value;
			}
		}


		/// <summary>
		/// Property BgLin
		/// </summary>
		public LinTable Lin 
		{
			get
			{
				return this._Lin;
			}
			set
			{
                this._Lin = value;
			}
		}



	} //class
} //namespace
