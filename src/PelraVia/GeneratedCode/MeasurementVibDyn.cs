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
	/// measurement settings for vibration block
	/// </summary>
	[I18NAttribute("PelraVia")]
	public class MeasurementVibDyn : BindableBase , ByteSerializable
	{
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public Int16 _Integration;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public Int16 _Reserved;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public DigitalFilter _BandWidthSettings;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public OrderAnalysis[] _OrderAnalysis;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public float _ReferenceValue;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public float _SensitivityFactorVoltToSi;
		/// <summary>
		/// Instance variable
		/// </summary>
		[IncludeInStreamAttribute(true)]
		public SpeedSetting _SpeedSetting;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MeasurementVibDyn(

		)
		{
			// Fields are set before the custom hook runs, so the hook can read or override these
			// defaults.
			initVars();

			// The lookup matches only a public, parameterless instance method named
			// InitCustomCode; when none exists the defaults set below stay in place.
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

			// Zero is the Integration value whose label describes it as no integration.
			_Integration = 0;
			_BandWidthSettings = new DigitalFilter();
			// The array is created with five elements here; a replacement array assigned through
			// the property can have any length.
			_OrderAnalysis = ArrayHelper.InitArray<OrderAnalysis>(5);
			// _Reserved and _ReferenceValue are not assigned here and start at zero.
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
		/// Property BgIntegration
		/// </summary>
		[Description("lbl0Nointegrationposoncetwiceetcintegrationnegoncetwiceetcdifferentiation")]
		public Int16 Integration 
		{
			get
			{
				return this._Integration;
			}
			set
			{
                this._Integration = value;
				RaisePropertyChanged("Integration");
			}
		}


		/// <summary>
		/// Property BgReserved
		/// </summary>
		[Description("lblForalignment")]
		public Int16 Reserved 
		{
			get
			{
				return this._Reserved;
			}
			set
			{
                this._Reserved = value;
				RaisePropertyChanged("Reserved");
			}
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
                this._BandWidthSettings = value;
				RaisePropertyChanged("Bandwidthsettings");
			}
		}


		/// <summary>
		/// Property BgOrderAnalysis
		/// </summary>
		public OrderAnalysis[] Orderanalysis 
		{
			get
			{
				return this._OrderAnalysis;
			}
			set
			{
                // Only replacing the whole array raises a change notice; writing a single element
                // of the array raises none.
                this._OrderAnalysis = value;
				RaisePropertyChanged("Orderanalysis");
			}
		}


		/// <summary>
		/// Property BgReferenceValue
		/// </summary>
		[Description("lblNotinuse")]
		public float Referencevalue 
		{
			get
			{
				return this._ReferenceValue;
			}
			set
			{
                this._ReferenceValue = value;
				RaisePropertyChanged("Referencevalue");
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
