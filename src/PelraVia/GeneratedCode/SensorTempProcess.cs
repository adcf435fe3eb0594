/*
 * Configures a temperature measurement as block type 48: an id, a reserved word, a measurement
 * type and two sub-channel setting objects. initVars selects RTD_2WIRE and creates separate
 * SubChanSettings objects for A and B, so the two sub-channels do not share an instance after
 * construction. Properties only pass values through, and none raises a change notification.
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
	[BlockType(48)]
	public partial class SensorTempProcess : AbstractBlock, ByteSerializable
	{
    
		///<summary>
		///groupSize 1
		///</summary>
		[IncludeInStream()]public short _Id;
		
		/// <summary>
		/// This reserved word has no property, so it is reachable only through the public field and
		/// stays 0 unless that field is assigned directly.
		/// </summary>
		[IncludeInStream()]public short _Reserved;
		
		[IncludeInStream()]public MeasType _MeasType;
		
		[IncludeInStream()]public SubChanSettings _SubChanParaA;
		
		[IncludeInStream()]public SubChanSettings _SubChanParaB;

		/// <summary>
		/// PelraVia.GeneratedCode.SensorTempProcess. 
		/// </summary>
		public SensorTempProcess()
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
			_MeasType = MeasType.RTD_2WIRE;
			_SubChanParaA = new SubChanSettings();
			_SubChanParaB = new SubChanSettings();
        }
		protected void CheckMarks() { }



		/// <summary>
		/// lId_
		/// </summary>
		[Description("lblSensorid")]
		public short Id
		{
			get { return _Id; }
			set { _Id = value; }
		}
		/// <summary>
		/// Settingsofmeasurementchannel_
		/// </summary>
		public MeasType Meastype
		{
			get { return _MeasType; }
			set { _MeasType = value; }
		}
		/// <summary>
		/// Settingsofmeasurementchannel_
		/// </summary>
		public SubChanSettings Subchanparaa
		{
			get { return _SubChanParaA; }
			set { _SubChanParaA = value; }
		}
		/// <summary>
		/// Settingsofmeasurementchannel_
		/// </summary>
		public SubChanSettings Subchanparab
		{
			get { return _SubChanParaB; }
			set { _SubChanParaB = value; }
		}


	}
}
