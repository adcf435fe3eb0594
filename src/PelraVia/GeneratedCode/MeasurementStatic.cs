using System;
using System.ComponentModel;
using System.Reflection;
using Prism.Mvvm;
using ByteSerializer;
using CommonDAVFramework.Helper;
using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
	/// <summary>
	/// Measurement-Settings for static measurement (wind turbine)
	/// </summary>
	[I18NAttribute("PelraVia")]
	public class MeasurementStatic : BindableBase , ByteSerializable
	{
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public DigitalFilter _BandWidthSettings;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public float _SensitivityFactorVoltToSi;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public float _Shift;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public Int32 _Invert;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public SpeedSetting _SpeedSetting;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MeasurementStatic(

		)
		{
			// Fields are set before the custom hook runs, so the hook can read or override these
			// defaults.
			initVars();

			// The lookup matches only a public, parameterless instance method named
			// InitCustomCode; when none exists the constructor keeps the defaults set above.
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
			// The nested settings objects are created here so the stream always has a non-null
			// object to write.
			_BandWidthSettings = new DigitalFilter();
			// _Shift and _Invert are not assigned here and start at the field default of zero.
			_SensitivityFactorVoltToSi = 0;
			_SpeedSetting = new SpeedSetting();
		}

		/// <summary>
		/// Check gui marks for changes
		/// </summary>
		protected void CheckMarks()
		{ 
		} 


		/// <summary>
		/// Property BgBandwidthSettings
		/// </summary>
		public DigitalFilter Bandwidthsettings 
		{
			get
			{
				return this._BandWidthSettings;
			}
			set
			{
                // A null assigned here is stored as is and replaces the object created in
                // initVars.
                this._BandWidthSettings = value;
				RaisePropertyChanged("Bandwidthsettings");
			}
		}


		/// <summary>
		/// Property BgSensitivityfactorvolttosi
		/// </summary>
		[Description("lblSensitivityvalue")]
		public float Sensitivityfactorvolttosi 
		{
			get
			{
				return this._SensitivityFactorVoltToSi;
			}
			set
			{
                this._SensitivityFactorVoltToSi = value;
				RaisePropertyChanged("Sensitivityfactorvolttosi");
			}
		}


		/// <summary>
		/// Property BgShift
		/// </summary>
		[Description("lblShiftsthemeasuringrangeismultpliedbyfactor10")]
		public float Shift 
		{
			get
			{
				return this._Shift;
			}
			set
			{
                this._Shift = value;
				RaisePropertyChanged("Shift");
			}
		}


		/// <summary>
		/// Property BgInvert
		/// </summary>
		public Int32 Invert 
		{
			get
			{
				return this._Invert;
			}
			set
			{
                this._Invert = value;
				RaisePropertyChanged("Invert");
			}
		}


		/// <summary>
		/// Property BgSpeedSetting
		/// </summary>
		public SpeedSetting Speedsetting 
		{
			get
			{
				return this._SpeedSetting;
			}
			set
			{
                this._SpeedSetting = value;
				RaisePropertyChanged("Speedsetting");
			}
		}



	} //class
} //namespace
