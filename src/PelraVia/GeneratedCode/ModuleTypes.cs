/*
 * Exposes eight fixed module type codes as readonly byte fields, each with a get-only property
 * that returns it. The values are set by field initializers, which run before the constructor body
 * calls a public parameterless InitCustomCode on the runtime type through reflection if one
 * exists. Nothing here is marked for the byte stream, and although the class derives from
 * BindableBase, no property raises a change notification.
 */
using System;
using Prism.Mvvm;

namespace PelraVia.GeneratedCode
{
	public class ModuleTypes : BindableBase
	{
		public readonly byte _ComCard = 0x40;
		public readonly byte _RelayCard = 0x41;
		public readonly byte _MonitorCard = 0x42;
		public readonly byte _TempProcCard = 0x43;
		public readonly byte _WendyRelayCard = 0x51;
		public readonly byte _WendyMonitorCard = 0x52;
		public readonly byte _WendyTempProcCard = 0x53;
		public readonly byte _ComCardPro = 0x60;

		public ModuleTypes()
		{
 			System.Reflection.MethodInfo mi_InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[]{});	
			if (mi_InitCustomCode != null)
				mi_InitCustomCode.Invoke(this, null);
		}

		#region getter for a constant value

		public Byte Comcard
		{
			get { return _ComCard; }
		}
		
		public Byte Relaycard
		{
			get { return _RelayCard; }
		}
		
		public Byte Monitorcard
		{
			get { return _MonitorCard; }
		}
		
		public Byte Tempproccard
		{
			get { return _TempProcCard; }
		}
		
		public Byte Wendyrelaycard
		{
			get { return _WendyRelayCard; }
		}
		
		public Byte Wendymonitorcard
		{
			get { return _WendyMonitorCard; }
		}
		
		public Byte Wendytempproccard
		{
			get { return _WendyTempProcCard; }
		}
		
		public Byte Comcardpro
		{
			get { return _ComCardPro; }
		}
		#endregion getter and setter
	}
}
