/*
 * Holds the same four one-byte stream fields as the ModbusRtuServiceCfg block, _Enabled and three
 * reserved bytes, but as a BindableBase object with no block type. Every field starts at zero
 * because initVars assigns nothing before the reflective InitCustomCode hook runs. Every setter
 * assigns and then calls RaisePropertyChanged, which Prism fills with the calling property's name,
 * so listeners are told after each write even when the value did not change.
 */
using System;
using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	public class ModbusRtuServiceConfig : BindableBase, ByteSerializable
	{
		[IncludeInStream]
		public byte _Enabled; 
		[IncludeInStream]
		public byte _Reserved1; 
		[IncludeInStream]
		public byte _Reserved2; 
		[IncludeInStream]
		public byte _Reserved3; 
		
		public ModbusRtuServiceConfig()
		{

			initVars();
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

		
		public byte Enabled
		{
			get { return _Enabled; }
			set { _Enabled = value; RaisePropertyChanged(); }
		}
		
		public byte Reserved1
		{
			get { return _Reserved1; }
			set { _Reserved1 = value; RaisePropertyChanged(); }
		}
		
		public byte Reserved2
		{
			get { return _Reserved2; }
			set { _Reserved2 = value; RaisePropertyChanged(); }
		}
		
		public byte Reserved3
		{
			get { return _Reserved3; }
			set { _Reserved3 = value; RaisePropertyChanged(); }
		}
				#endregion Properties with getter and setter
	}
}
