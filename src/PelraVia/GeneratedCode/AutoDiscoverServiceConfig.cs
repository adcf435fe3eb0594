/*
 * Carries the same enabled byte, reserved byte and ushort discover time as AutoDiscoverServiceCfg
 * in public IncludeInStream fields, but as a BindableBase object with no block type. All three
 * start at zero, and the optional InitCustomCode hook runs after initVars.
 */
using System;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DravaRia.AtgCommunication;
using Prism.Mvvm;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	public class AutoDiscoverServiceConfig : BindableBase, ByteSerializable
	{

	[IncludeInStream()] public byte _Enabled;
	[IncludeInStream()] public byte _Reserved;
	[IncludeInStream()] public ushort _DiscoverTime;


		public AutoDiscoverServiceConfig()
		{
			initVars();

			MethodInfo customInit = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			if (customInit != null)
			{
				customInit.Invoke(this, null);
			}
		}

		private void initVars()
		{
		}

		protected void CheckMarks()
		{
		}

	public byte Enabled
	{
		get
		{
			return _Enabled;

		}
		set
		{
			_Enabled = value;
			// Each setter names its property by string, which must match the property name exactly
			// for bindings to update. Writing the public fields directly raises nothing.
			RaisePropertyChanged("Enabled");

		}

	}

	public byte Reserved
	{
		get
		{
			return _Reserved;

		}
		set
		{
			_Reserved = value;
			RaisePropertyChanged("Reserved");

		}

	}

	public ushort Discovertime
	{
		get
		{
			return _DiscoverTime;

		}
		set
		{
			_DiscoverTime = value;
			RaisePropertyChanged("Discovertime");

		}

	}


	}
}
