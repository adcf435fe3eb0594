/*
 * Holds a sensor's supply as a mode and a float value, both marked for the byte stream, and raises
 * PropertyChanged through BindableBase on each set. The mode starts as DISABLED and the value as
 * 0, before any InitCustomCode runs.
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
	public partial class SensorSupply : BindableBase, ByteSerializable
	{
    
		///<summary>
		///groupSize 1
		///</summary>
		[IncludeInStream()]public SensorSupplySelect _SupplyMode;
		
		[IncludeInStream()]public float _SupplyValue;

		/// <summary>
		/// PelraVia.GeneratedCode.SensorSupply. 
		/// </summary>
		public SensorSupply()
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
			_SupplyMode = SensorSupplySelect.DISABLED;
        }
		protected void CheckMarks() { }



		/// <summary>
		/// Supplyvoltagemodeforsensors_
		/// </summary>
		[Order(10)]
		[Group("Channel X")]
		[Description("lblSupplyvoltageforsensors")]
		public SensorSupplySelect Supplymode
		{
			get { return _SupplyMode; }
			set { _SupplyMode = value;  RaisePropertyChanged("Supplymode"); }
		}
		/// <summary>
		/// HastobemA_Foreddycurrentsensorsitshallbeavaluebetween01ma10main100mikroasteps01ma_
		/// </summary>
		[Order(20)]
		[Group("Channel X")]
		[Description("lblForeddycurrentsensorsitshallbeavaluebetween01ma10main100mikroasteps")]
		public float Supplyvalue
		{
			get { return _SupplyValue; }
			// The setter takes any float without a range or step check, and changing Supplymode
			// leaves this value as it was.
			set { _SupplyValue = value;  RaisePropertyChanged("Supplyvalue"); }
		}


	}
}
