/*
 * Describes block type 1113 with an enabled byte, a reserved byte and a ushort discover time, in
 * public IncludeInStream fields. initVars sets nothing, so all three are zero until the optional
 * InitCustomCode hook runs. Setters store values without change notification.
 */
using System;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DravaRia.AtgCommunication;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType((uint)1113)] 
	public class AutoDiscoverServiceCfg : AbstractBlock, ByteSerializable
	{

	[IncludeInStream()] public byte _Enabled;
	[IncludeInStream()] public byte _Reserved;
	/// <summary>
	/// As a ushort, the discover time ranges from 0 to 65535.
	/// </summary>
	[IncludeInStream()] public ushort _DiscoverTime;


		public AutoDiscoverServiceCfg()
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

		}

	}


	}
}
