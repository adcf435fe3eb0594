/*
 * Defines a block, tagged with block type 90, that bundles one common Modbus configuration object
 * and one RTU configuration object as stream-marked fields. The constructor runs initVars first
 * and then, if the runtime type has a public parameterless InitCustomCode method, calls it through
 * reflection, so that hook sees filled fields. The properties return and replace the very
 * instances the public fields hold, and their setters only assign.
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
	[BlockType(90)]
	[I18N("PelraVia")]
	public class ModbusConfig_2 : AbstractBlock, ByteSerializable
	{
		[IncludeInStream]
		public ModbusCommonConfig _ModbusCommonCfg; 
		[IncludeInStream]
		public ModbusRTUConfig _ModbusRTUCfg; 
		
		public ModbusConfig_2()
		{

			initVars();
 			System.Reflection.MethodInfo mi_InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[]{});	
			if (mi_InitCustomCode != null)
				mi_InitCustomCode.Invoke(this, null);
		}
		
		private void initVars()
		{
			 // Both sub-objects are created here, before InitCustomCode runs, so neither getter
			 // returns null unless null is later stored.
			 _ModbusCommonCfg =new ModbusCommonConfig();
			 _ModbusRTUCfg =new ModbusRTUConfig();
		}

		#region Mark check methods 

		protected void CheckMarks()
		{
		}

		#endregion Mark check methods

		#region Properties with getter and setter

		/// <summary>
		/// Description: Common modbus configuration
		/// </summary>
		[Description(@"lblCommonmodbusconfiguration")]
		public ModbusCommonConfig Modbuscommoncfg
		{
			get { return _ModbusCommonCfg; }
			set { _ModbusCommonCfg = value;; }
		}
		
		/// <summary>
		/// Description: Modbus TCP configuration
		/// </summary>
		[Description(@"lblModbustcpconfiguration")]
		public ModbusRTUConfig Modbusrtucfg
		{
			get { return _ModbusRTUCfg; }
			set { _ModbusRTUCfg = value;; }
		}
				#endregion Properties with getter and setter
	}
}
