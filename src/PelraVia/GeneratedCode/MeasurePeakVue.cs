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
	/// MeasurePeakVue block
	/// </summary>
	[I18NAttribute("PelraVia")][BlockTypeAttribute(70)]
	public class MeasurePeakVue : AbstractBlock , ByteSerializable
	{
		/// <summary>
		/// IDs for measurement values provided by this block
		/// </summary>
		public enum ValueIds : short
		{
		/// <summary>
		/// Enum 0P
		/// </summary>
			[DescriptionAttribute("MEAS_VALUE_ID_0P")]
			MEAS_VALUE_ID_0P = 4,
		/// <summary>
		/// Enum PP
		/// </summary>
			[DescriptionAttribute("MEAS_VALUE_ID_PP")]
			MEAS_VALUE_ID_PP = 2,
		/// <summary>
		/// Enum Status
		/// </summary>
			[DescriptionAttribute("MEAS_SP_VALUE_ID_STATUS")]
			MEAS_SP_VALUE_ID_STATUS = 100
		}
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public AcquisitionPeakVue _AcqPeakVue;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public MeasurementPeakVue _MeasPeakVue;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MeasurePeakVue(

		)
		{
			// Both child settings objects are created before the custom hook runs, so the hook can
			// read them.
			initVars();

			// The lookup matches only a public, parameterless instance method named
			// InitCustomCode; when none exists the defaults stay in place.
			MethodInfo meth = this.GetType().GetMethod("InitCustomCode", new Type[0]);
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
			_AcqPeakVue = new AcquisitionPeakVue();
			_MeasPeakVue = new MeasurementPeakVue();
		}

		/// <summary>
		/// Check gui marks for changes
		/// </summary>
		protected void CheckMarks()
		{ 
		} 


		/// <summary>
		/// Property BgAcqPeakVue
		/// </summary>
		public AcquisitionPeakVue Acqpeakvue 
		{
			get
			{
				return this._AcqPeakVue;
			}
			set
			{
                // Unlike the settings classes, this setter raises no change notice, so a bound
                // view does not refresh when the object is replaced.
                this._AcqPeakVue = value;
			}
		}


		/// <summary>
		/// Property BgMeasPeakVue
		/// </summary>
		public MeasurementPeakVue Measpeakvue 
		{
			get
			{
				return this._MeasPeakVue;
			}
			set
			{
                // Replacing this object raises no change notice either.
                this._MeasPeakVue = value;
			}
		}



	} //class
} //namespace
