using System;
using System.ComponentModel;
using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	public class ModbusRTUConfig : BindableBase, ByteSerializable
	{
		/// <summary>
		/// Field order here is the byte order on the wire: speed, mode, parity, delay, then
		/// termination and bias for each master.
		/// </summary>
		[IncludeInStream]
		public uint _BusSpeed; 
		[IncludeInStream]
		public byte _Mode; 
		[IncludeInStream]
		public byte _Parity; 
		[IncludeInStream]
		public ushort _ResponseDelayTime; 
		[IncludeInStream]
		public byte _BusterminationActive1; 
		[IncludeInStream]
		public byte _BiasActive1; 
		[IncludeInStream]
		public byte _BusterminationActive2; 
		[IncludeInStream]
		public byte _BiasActive2; 
		
		public ModbusRTUConfig()
		{

			initVars();
 			// Runs InitCustomCode, if one is defined, after defaults so custom code can adjust
 			// them.
 			System.Reflection.MethodInfo mi_InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[]{});	
			if (mi_InitCustomCode != null)
				mi_InitCustomCode.Invoke(this, null);
		}
		
		private void initVars()
		{
		}

		#region Mark check methods 

		protected void CheckMarks()
		{
		}

		#endregion Mark check methods

		#region Properties with getter and setter

		/// <summary>
		/// Description: Bus speed Valid values are 9600 19200 38400 57600 and 115200
		/// </summary>
		[Description(@"lblBusspeedvalidvaluesare9600192003840057600and115200")]
		public UInt32 Busspeed
		{
			get { return _BusSpeed; }
			set { _BusSpeed = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Mode 0 only active card responses 1 both card responses
		/// </summary>
		[Description(@"lblRtumode0onlyactivecardresponses1bothcardresponses")]
		public byte Mode
		{
			get { return _Mode; }
			set { _Mode = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Parity 0 even 1 stop bit 1 odd 1 stop bit 3 no 2 stop bits
		/// </summary>
		[Description(@"lblRtuparity0even1stopbit1odd1stopbit3no2stopbits")]
		public byte Parity
		{
			get { return _Parity; }
			set { _Parity = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Response delay time in ms
		/// </summary>
		[Description(@"lblRturesponsedelaytimeinms")]
		public UInt16 Responsedelaytime
		{
			get { return _ResponseDelayTime; }
			set { _ResponseDelayTime = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Bus termination primary master active
		/// </summary>
		[Description(@"lblBusterminationprimarymasteractive")]
		public byte Busterminationactive1
		{
			get { return _BusterminationActive1; }
			set { _BusterminationActive1 = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Bias primary master active
		/// </summary>
		[Description(@"lblBiasprimarymasteractive")]
		public byte Biasactive1
		{
			get { return _BiasActive1; }
			set { _BiasActive1 = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Bus termination secondary master active
		/// </summary>
		[Description(@"lblBusterminationsecondarymasteractive")]
		public byte Busterminationactive2
		{
			get { return _BusterminationActive2; }
			set { _BusterminationActive2 = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Bias secondary master active
		/// </summary>
		[Description(@"lblBiassecondarymasteractive")]
		public byte Biasactive2
		{
			get { return _BiasActive2; }
			set { _BiasActive2 = value; RaisePropertyChanged(); }
		}
				#endregion Properties with getter and setter
	}
}
