/*
 * Configures one sensor channel as block type 1: an id, a barrier resistor value, the sensor type,
 * a supply setting, two voltage ranges and a unit selection. initVars gives the enum fields their
 * defaults and creates fresh SensorSupply and VoltageRange objects, and any InitCustomCode may
 * then adjust them. Display and check rules live in attributes: Order and Group arrange the
 * properties, and two validators limit Id and the resistor value, the latter through
 * BarrierResistorMin. Setters assign their fields without change notification.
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
	[BlockType(1)]
	public partial class Sensor : AbstractBlock, ByteSerializable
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

		/// <summary>
		/// PelraVia.GeneratedCode.Sensor. 
		/// </summary>
		public Sensor()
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
			// A default of 0 means no correction; other accepted values lie in the 100 to 5000 range.
			_ExMode_BarrierResistorValue = 0;
			_Type = SensorType.EDDYCURRENT;
			// The supply and both voltage ranges get separate instances, so each Sensor owns its
			// own nested settings.
			_Supply = new SensorSupply();
			_VoltageRange1 = new VoltageRange();
			_VoltageRange2 = new VoltageRange();
			_SensorUnitSelect = SensorUnits.NO_UNIT;
        }
		protected void CheckMarks() { }

		/// <summary>
		/// 0 means no correction; any other value lies in 100 to 5000.
		/// </summary>
		private string BarrierResistorMin()
		{
			// The lower bound follows the currently stored value. With 0 stored, the bound is "0",
			// so the range is 0 to 5000. With 50 stored, the bound becomes "100", so 50 lies
			// outside 100 to 5000, while 250 lies inside it.
			return _ExMode_BarrierResistorValue == 0 ? "0" : "100";
		}



		/// <summary>
		/// Sensorid0meanssensordisabled_
		/// </summary>
		[Description("lblSensorid0meanssensordisabled")]
		[ValidValueValidator(TheRegex = @"(^0$|^1$|^2$){1}")]
		public short Id
		{
			// The regex matches exactly the text 0, 1 or 2; a value such as 3 or 10 matches none
			// of the three anchored alternatives.
			get { return _Id; }
			set { _Id = value; }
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
			// The validator's Min of "!BarrierResistorMin" names the private method above, so
			// renaming that method means changing this string as well.
			get { return _ExMode_BarrierResistorValue; }
			set { _ExMode_BarrierResistorValue = value; }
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
			set { _Type = value; }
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
			set { _Supply = value; }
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
			set { _VoltageRange1 = value; }
		}
		/// <summary>
		/// VoltageHigh13V_VoltageLow667V_
		/// </summary>
		[Description("lblDefinestheinputvoltagesupervisionlimitsforthesensorinput")]
		public VoltageRange Voltagerange2
		{
			get { return _VoltageRange2; }
			set { _VoltageRange2 = value; }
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
			set { _SensorUnitSelect = value; }
		}


	}
}
