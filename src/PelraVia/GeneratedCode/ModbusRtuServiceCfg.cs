/*
 * Defines a block, tagged with block type 1112, that carries four one-byte stream fields: _Enabled
 * and three reserved bytes. initVars sets nothing, so every field starts at zero until it is
 * assigned. The constructor then calls a public parameterless InitCustomCode on the runtime type
 * through reflection when one exists. The properties are plain pass-throughs, and unlike
 * ModbusRtuServiceConfig their setters raise no change notification.
 */
using System;
using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;

namespace PelraVia.GeneratedCode
{
	[BlockType(1112)]
	[I18N("PelraVia")]
	public class ModbusRtuServiceCfg : AbstractBlock, ByteSerializable
	{
		[IncludeInStream]
		public byte _Enabled; 
		[IncludeInStream]
		public byte _Reserved1; 
		[IncludeInStream]
		public byte _Reserved2; 
		[IncludeInStream]
		public byte _Reserved3; 
		
		public ModbusRtuServiceCfg()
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
			set { _Enabled = value;; }
		}
		
		public byte Reserved1
		{
			get { return _Reserved1; }
			set { _Reserved1 = value;; }
		}
		
		public byte Reserved2
		{
			get { return _Reserved2; }
			set { _Reserved2 = value;; }
		}
		
		public byte Reserved3
		{
			get { return _Reserved3; }
			set { _Reserved3 = value;; }
		}
				#endregion Properties with getter and setter
	}
}
