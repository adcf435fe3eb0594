/*
 * Holds Modbus TCP settings as a bindable, stream-marked object: two single-byte switches, a
 * 16-bit server port and a whitelist of IP addresses kept as uint values. initVars builds the
 * whitelist with ArrayHelper.InitArray for 5 entries before the reflective InitCustomCode hook
 * runs, so that hook can already reach the array. Every setter assigns and then raises a change
 * notification named after its property.
 */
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
	public class ModbusTCPConfig : BindableBase, ByteSerializable
	{
		[IncludeInStream]
		public byte _Active; 
		[IncludeInStream]
		public byte _WhiteListeActive; 
		[IncludeInStream]
		public ushort _ServerPort; 
		[IncludeInStream]
		public uint[] _WhiteListIPAddress; 
		
		public ModbusTCPConfig()
		{

			initVars();
 			System.Reflection.MethodInfo mi_InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[]{});	
			if (mi_InitCustomCode != null)
				mi_InitCustomCode.Invoke(this, null);
		}
		
		private void initVars()
		{
			_WhiteListIPAddress = ArrayHelper.InitArray<uint>(5);
		}

		#region Mark check methods 

		protected void CheckMarks()
		{
		}

		#endregion Mark check methods

		#region Properties with getter and setter

		/// <summary>
		/// Description: Modbus TCP active 0 not active 1 active
		/// </summary>
		[Description(@"lblModbustcpactive0notactive1active")]
		public byte Active
		{
			get { return _Active; }
			set { _Active = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Modbus TCP whitelist active 0 not active 1 active
		/// </summary>
		[Description(@"lblModbustcpwhitelistactive0notactive1active")]
		public byte Whitelisteactive
		{
			get { return _WhiteListeActive; }
			set { _WhiteListeActive = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Modbus TCP server port
		/// </summary>
		[Description(@"lblModbustcpserverport")]
		public UInt16 Serverport
		{
			get { return _ServerPort; }
			set { _ServerPort = value; RaisePropertyChanged(); }
		}
		
		/// <summary>
		/// Description: Whitelist IP addresses 0.0.0.0 is invalid
		/// </summary>
		[Description(@"lblWhitelistipaddresses0000isinvalid")]
		public uint[] Whitelistipaddress
		{
			get { return _WhiteListIPAddress; }
			// Only replacing the whole array raises a notification; writing an element through the
			// getter changes the shared array with no event. The setter stores the array it is
			// given as is, whatever its length.
			set { _WhiteListIPAddress = value; RaisePropertyChanged(); }
		}
				#endregion Properties with getter and setter
	}
}
