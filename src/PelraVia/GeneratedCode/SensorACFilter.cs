/*
 * Extends the Sensor layout with a filter mode and a float filter parameter under block type 1426,
 * repeating the same seven leading fields, defaults and validators. Unlike Sensor, every setter
 * calls the base RaisePropertyChanged with a lambda that names the property, so bound views are
 * told of each change. The two filter properties sit in their own group, Channel X_O, at orders 90
 * and 91, after the channel settings at orders 10 to 60.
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
	[BlockType(1426)]
	public partial class SensorACFilter : AbstractBlock, ByteSerializable
	{
    
		///<summary>
		///groupSize 1
		///</summary>
		[IncludeInStream()]public short _Id;
		
		[IncludeInStream()]public short _ExMode_BarrierResistorValue;
		
		[IncludeInStream()]public SensorType _Type;
		
		[IncludeInStream()]public SensorSupply _Supply;
		
		[IncludeInStream()]public VoltageRange _VoltageRange1;
		
		[IncludeInStream()]public VoltageRange _VoltageRange2;
		
		[IncludeInStream()]public SensorUnits _SensorUnitSelect;
		
		[IncludeInStream()]public SensorFilterMode _FilterMode;
		
		/// <summary>
		/// The filter parameter gets no value in initVars, so it starts at 0.0f; only the mode gets
		/// an explicit default, DEFAULT_MODE.
		/// </summary>
		[IncludeInStream()]public float _FilterParameter;

		/// <summary>
		/// PelraVia.GeneratedCode.SensorACFilter. 
		/// </summary>
		public SensorACFilter()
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
			// Storing 0 explicitly matches the short default and puts the value in the case where
			// BarrierResistorMin returns "0".
			_ExMode_BarrierResistorValue = 0;
			_Type = SensorType.EDDYCURRENT;
			_Supply = new SensorSupply();
			_VoltageRange1 = new VoltageRange();
			_VoltageRange2 = new VoltageRange();
			_SensorUnitSelect = SensorUnits.NO_UNIT;
			_FilterMode = SensorFilterMode.DEFAULT_MODE;
        }
		protected void CheckMarks() { }

		/// <summary>
		/// 0 means no correction; any other value lies in 100 to 5000.
		/// </summary>
		private string BarrierResistorMin()
		{
			// The rule is the same as in Sensor: a stored 0 gives a lower bound of "0", and any
			// other value, for example 3000, gives "100", making the range 100 to 5000.
			return _ExMode_BarrierResistorValue == 0 ? "0" : "100";
		}



		/// <summary>
		/// Sensorid0meanssensordisabled_
		/// </summary>
		[Description("lblSensorid0meanssensordisabled")]
		[ValidValueValidator(TheRegex = @"(^0$|^1$|^2$){1}")]
		public short Id
		{
			// As in Sensor, only the texts 0, 1 and 2 satisfy the validator's regex.
			get { return _Id; }
			// The lambda takes the name from the property itself, so a rename keeps the
			// notification in step, unlike the string names in RudHeader; the event fires on every
			// set, even for an unchanged value.
			set { _Id = value; base.RaisePropertyChanged(()=>  Id ); }
		}
		/// <summary>
		/// IPCEXTorIPCINTonlywithIPCOverbooking_Supportresistorvalueinohm1005000ohm0meansnocorrection_
		/// </summary>
		[Order(60)]
		[Group("Channel X")]
		[Description("lblSupportresistorvalueinohm1005000ohm0meansnocorrection")]
		[Unit("unit_ohm", "false")]
		[RangeValidator(Min = "!BarrierResistorMin", Max = "5000")]
		public short Exmode_Barrierresistorvalue
		{
			get { return _ExMode_BarrierResistorValue; }
			set { _ExMode_BarrierResistorValue = value; base.RaisePropertyChanged(()=>  Exmode_Barrierresistorvalue ); }
		}
		/// <summary>
		/// SensortypeEddycurrent0HALLSEISMIC1IPCINT2IPCEXT_
		/// </summary>
		[Order(10)]
		[Group("Channel X")]
		[Description("lblIPC_INTIPC_EXTEDDYHALLSEISMIC")]
		public SensorType Type
		{
			get { return _Type; }
			set { _Type = value; base.RaisePropertyChanged(()=>  Type ); }
		}
		/// <summary>
		/// Hasnoimpactonvibrationandtemperaturemeasurement_
		/// </summary>
		[Order(30)]
		[Group("Channel X")]
		[Description("lblSettingsforsensorsupplydefinesthesensorsupplytypecurrentorvoltageandthesupplyvalue010maor026v")]
		public SensorSupply Supply
		{
			get { return _Supply; }
			set { _Supply = value; base.RaisePropertyChanged(()=>  Supply); }
		}
		/// <summary>
		/// VoltageHigh13V_VoltageLow667V_
		/// </summary>
		[Order(40)]
		[Group("Channel X")]
		[Description("lblDefinestheinputvoltagesupervisionlimitsforthesensorinput")]
		public VoltageRange Voltagerange1
		{
			get { return _VoltageRange1; }
			set { _VoltageRange1 = value; base.RaisePropertyChanged(()=>  Voltagerange1); }
		}
		/// <summary>
		/// VoltageHigh13V_VoltageLow667V_
		/// </summary>
		[Description("lblDefinestheinputvoltagesupervisionlimitsforthesensorinput")]
		public VoltageRange Voltagerange2
		{
			get { return _VoltageRange2; }
			set { _VoltageRange2 = value; base.RaisePropertyChanged(()=>  Voltagerange2); }
		}
		/// <summary>
		/// Non0mvProm2mvSor3mvPros0001196_
		/// </summary>
		[Order(50)]
		[Group("Channel X")]
		[Description("lblDefinesthesensorinputunittypeegmv_Pro_Mm_Pro_Sormv_Pro_G")]
		public SensorUnits Sensorunitselect
		{
			get { return _SensorUnitSelect; }
			set { _SensorUnitSelect = value; base.RaisePropertyChanged(()=>  Sensorunitselect ); }
		}
		/// <summary>
		/// Supported02_FilterparameterUnitsforIPCINT1IPCEXT0KHz_ForSender16RMSFilteronvelocity_
		/// </summary>
		[Order(90)]
		[Group("Channel X_O")]
		[Description("lblFiltermode")]
		public SensorFilterMode Filtermode
		{
			get { return _FilterMode; }
			// Changing the mode does not touch Filterparameter; the two are set independently, and
			// neither setter checks the other.
			set { _FilterMode = value; base.RaisePropertyChanged(()=>  Filtermode ); }
		}
		/// <summary>
		/// Optionalfilterparameter_
		/// </summary>
		[Order(91)]
		[Group("Channel X_O")]
		[Description("lblOptionalfilterparameter")]
		public float Filterparameter
		{
			get { return _FilterParameter; }
			set { _FilterParameter = value; base.RaisePropertyChanged(()=>  Filterparameter ); }
		}


	}
}
